/*
 * Draws the two faces of the app's start-screen tile into 173×173 JPEGs, points the primary tile
 * at them, and can restart a periodic background agent. Set fixes the front image and text sizes,
 * then calls SetTile. SetTile chains the work through callbacks: the front image is saved first,
 * its callback draws the back, and that callback updates the tile. Each renderer waits for its
 * logo to load, then paints the background colour, the logo and the text before overwriting a
 * fixed file in isolated storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO.IsolatedStorage;
using System.IO;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
namespace dorriVan
{
    public class TileHelper
    {
        public static void Set(string title, string txInfo, string backTitle, string backContent, string bgAgentName = null, string backBackgroundImage = null)
        {
            // The front always uses Background.png with 28-point text, and the back uses 20-point
            // text, falling back to Background.png when no back image is given.
            SetTile("Background.png", txInfo, 28, backTitle, backContent, 20, backBackgroundImage == null ? "Background.png" : backBackgroundImage, title);
            if (bgAgentName != null)
            {
                // ScheduledActionService.Add refuses a name that is already scheduled, so any
                // existing agent of that name is removed first, which means each call restarts the
                // agent.
                StopAgentIfStarted(bgAgentName);
                var task = new PeriodicTask(bgAgentName)
                {
                    Description = bgAgentName + " background agent"
                };
                ScheduledActionService.Add(task);
            }
        }
        public static void SetTile(string imageFile, string frontInfo, int frontInfoSize, string backTitle, string backInfo, int backInfoSize, string backImageFile, string title = null)
        {
            Uri frontImageUri = null;
            Uri backImageUri = null;
            // The returned Uris are fixed paths known at once, but the files behind them are
            // written only after each logo loads, so the tile update sits in the innermost
            // callback.
            Helper.Invoke(() =>
            {
            frontImageUri = SetFirstTile(imageFile, frontInfo, frontInfoSize, 0, () =>
            {
                backImageUri = SetSecondTile(backImageFile, backInfo, backInfoSize, 0, () =>
                {
                    var appTile = ShellTile.ActiveTiles.First();
                    if (appTile != null)
                    {
                        var tileData = new StandardTileData
                        {
							Title = title,
							BackgroundImage = frontImageUri,
							BackTitle = backTitle,
							BackBackgroundImage = backImageUri
						}; 
						appTile.Update(tileData);
					} 
				}); 
			}); 
		}, true);
		}
		public static Uri SetFirstTile(string imageFile, string txInfo, int txSize, byte alpha, Action asyncResult)
		{
			// Tile images read through an isostore Uri must lie under /Shared/ShellContent, and
			// this file is overwritten on every call.
			string s = "/Shared/ShellContent/Background.jpg"; 
			BitmapImage logo = new BitmapImage(new Uri(imageFile, UriKind.Relative));
            // With CreateOptions set to None, the bitmap loads without being shown; if ImageOpened
            // never fires, no file is written and asyncResult is never called.
            logo.CreateOptions = BitmapCreateOptions.None;
            logo.ImageOpened += (sender, e) =>
            {
            try { 
				WriteableBitmap wb = new WriteableBitmap(173, 173);
                Image sourceImg = new Image {Source = logo};
                TranslateTransform position = new TranslateTransform();
                Rectangle backbg = new Rectangle
            	{
                    Fill = (SolidColorBrush)(wLogger.I.Settings.UseSystemColorsTile ? Application.Current.Resources["PhoneAccentBrush"] : Application.Current.Resources["TitleColorBrush"]),
            		Width = wb.PixelWidth,
            		Height = wb.PixelHeight
            	};
                wb.Render(backbg, position);
                // The logo is anchored to the bottom-right corner, so a 62-pixel logo lands at X =
                // Y = 173 - 62 = 111.
                position.X = wb.PixelWidth - logo.PixelWidth;
                position.Y = wb.PixelHeight - logo.PixelHeight; 
				wb.Render(sourceImg, position);
                Rectangle bg = new Rectangle
            	{
                    Fill = new SolidColorBrush(Color.FromArgb(alpha, 0, 0, 0))
            	};
                TextBlock tb = new TextBlock { FontSize = txSize, Foreground = new SolidColorBrush(Colors.White) };
                tb.Text=txInfo;
                tb.FontWeight = FontWeights.Bold;
                // The box starts at X = 4 and the text at X = 8, so adding 8 to the text width
                // leaves 4 pixels of box on each side; with alpha 0, as SetTile passes, the box is
                // fully transparent.
                bg.Width = tb.ActualWidth + 8;
                bg.Height = tb.ActualHeight;
                wb.Render(bg, new TranslateTransform { X = 4, Y = 4});
                wb.Render(tb, new TranslateTransform {X=8, Y=4});
                // Invalidate commits the rendered elements to the bitmap's pixels before they are
                // encoded.
                wb.Invalidate();
                using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
                using (var imageStream = new IsolatedStorageFileStream(s, FileMode.Create, FileAccess.Write, appStorage))
                {
                    wb.SaveJpeg(imageStream, 173, 173, 0, 100);
                }
            }
            finally
            {
             // Because the callback sits in finally, it runs even when drawing or saving throws,
             // so the chain continues.
             if (asyncResult != null)
                    {
                        asyncResult();
			}
            }

			}
; 
			return new Uri("isostore:" + s); 
		}
		public static Uri SetSecondTile(string imageFile, string txInfo, int txSize, byte alpha, Action asyncResult)
		{
			string s = "/Shared/ShellContent/Background2.jpg";
			BitmapImage logo = new BitmapImage(new Uri(imageFile, UriKind.Relative));
			logo.CreateOptions = BitmapCreateOptions.None;
		logo.ImageOpened += (sender, e) =>
			{
            try { 
			WriteableBitmap wb = new WriteableBitmap(173, 173);
			Image sourceImg = new Image {Source = logo};
			TranslateTransform position = new TranslateTransform();
			Rectangle backbg = new Rectangle
			{
				Fill = (SolidColorBrush)(wLogger.I.Settings.UseSystemColorsTile ? Application.Current.Resources["PhoneAccentBrush"] : Application.Current.Resources["TitleColorBrush"]),
				Width = wb.PixelWidth,
				Height = wb.PixelHeight
						    }; 
			wb.Render(backbg, position);
			position.X = wb.PixelWidth - logo.PixelWidth;
			position.Y = wb.PixelHeight - logo.PixelHeight; 
			wb.Render(sourceImg, position); 
			// The fixed width of 165 spans from X = 4 to 169, leaving 4 pixels on both sides of
			// the 173-pixel tile.
			Rectangle bg = new Rectangle
			{ 
				Width = 165,
				Fill = new SolidColorBrush(Color.FromArgb(alpha, 0, 0, 0))
			}; 
			// Splitting on each character of CRLF leaves an empty entry between the two
			// characters, and the empty check skips it: "a", CR, LF, "b" splits into "a", "", "b",
			// which draws two stacked lines.
			string[] strs = txInfo.Split(Environment.NewLine.ToCharArray());
            double startY = 0;
			foreach (var str in strs)
			{
				if (str != "")
				{
					TextBlock tb = new TextBlock { FontSize = txSize, Foreground = new SolidColorBrush(Colors.White) };
					tb.Text = str;
					bg.Height = tb.ActualHeight;
					wb.Render(bg, new TranslateTransform { X = 4, Y = 4 + startY});
					wb.Render(tb, new TranslateTransform { X = 8,Y = 4 + startY});
					startY += bg.Height;
				}
			}
			wb.Invalidate();
				using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
				using (var imageStream = new IsolatedStorageFileStream(s, FileMode.Create, FileAccess.Write, appStorage))
				{
					wb.SaveJpeg(imageStream, 173, 173, 0, 100); 
				}
            } finally { 
				if (asyncResult != null)
				{ 
					asyncResult(); 
				} 
			} 
		}; 
			return new Uri("isostore:" + s); 
		}
		public static void StopAgentIfStarted(string bgAgentName)
		{
			if (ScheduledActionService.Find(bgAgentName) != null)
			{
				ScheduledActionService.Remove(bgAgentName);
			}
		}
	}
   }
