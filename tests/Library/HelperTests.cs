/*
 * Checks the library's static helpers against the simulated phone. It covers threading through
 * Helper.Invoke and BeginBackground, launchers that the device reports through Device.Told, page
 * navigation with wNavHelper, and image loading from isolated storage, the media library and a web
 * address. It also covers camera capture, the value converters, graph points and several extension
 * methods. Tests that touch the store first call Phone.Use or Phone.Frame so they write under the
 * run's own device root, and results of background work are awaited with Phone.Until.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using dorriVan;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Media;
using WindowsPhone.Host;
using Xunit;

namespace Tests.Library
{
    [Collection("phone")]
    public class HelperTests
    {
        [Fact]
        public void Invoke_runs_on_the_UI_thread_and_BeginBackground_off_it_then_its_result_on_it()
        {
            // Both flags are polled, because the actions may complete after these calls return.
            Phone.Use();
            bool? invoked = null, work = null, result = null;
            Helper.Invoke(() => invoked = Ui.OnUiThread);
            // The first action runs off the UI thread and the second, the result callback, back on
            // it, which gives the expected true, false, true.
            Helper.BeginBackground(() => work = Ui.OnUiThread, () => result = Ui.OnUiThread);
            Assert.True(Phone.Until(() => invoked.HasValue && result.HasValue));
            Assert.Equal(new bool?[] { true, false, true }, new[] { invoked, work, result });
        }

        [Fact]
        public void Mail_and_browser_are_handed_to_the_phone_and_assembly_attributes_read()
        {
            var told = new List<string>();
            Action<string> tell = t => told.Add(t);
            // Told reports the text each launcher hands to the phone. The handler is removed in
            // finally so later tests do not add to this list.
            Device.Told += tell;
            try
            {
                Helper.Send("a@b.example", "subject", "body");
                Helper.OpenBrowser("http://example.com/x");
            }
            finally { Device.Told -= tell; }
            Assert.Contains(told, t => t.Contains("a@b.example") && t.Contains("subject"));
            Assert.Contains(told, t => t.Contains("http://example.com/x"));
            // The title attribute of the library's assembly is read through the generic helper; a
            // null assembly gives null.
            Assert.Equal("dradaRex", Helper.GetAssemblyAttribute<AssemblyTitleAttribute>(typeof(Helper).Assembly).Title);
            Assert.Null(Helper.GetAssemblyAttribute<AssemblyTitleAttribute>(null));
        }

        [Fact]
        public void Navigation_runs_its_callback_goes_back_and_drops_a_back_entry()
        {
            Phone.Frame();
            var first = Ui.Page;
            int called = 0;
            // The callback runs after the navigation, and "n=1" reaches the new page's
            // NavigationContext.
            wNavHelper.Navigate("tests;component/Library/MainLikePage", "n=1", () => called++);
            Assert.True(Phone.Until(() => called == 1));
            var second = Ui.Page;
            Assert.Equal("1", second.NavigationContext.QueryString["n"]);
            // This second page is opened with no callback, so called must stay at 1.
            wNavHelper.Navigate("tests;component/Library/MainLikePage", "n=2");
            Assert.True(Phone.Until(() => Ui.Page != second && Ui.Page != first));
            // The back stack holds the first page, then the n=1 page. RemoveBack drops the n=1
            // entry, so going back skips it and lands on the first page.
            Ui.Invoke(wNavHelper.RemoveBack);
            Ui.Invoke(wNavHelper.NavigateBack);
            Assert.True(Phone.Until(() => Ui.Page == first));
            Assert.Equal(1, called);
        }

        [Fact]
        public void Images_are_set_from_the_store_the_media_library_or_a_uri()
        {
            Phone.Use();
            var jpeg = new MemoryStream();
            // A 4 by 3 JPEG is encoded on the UI thread, where WriteableBitmap is made. It is then
            // saved in the store and in the media library under the same name.
            Ui.Invoke(() => new WriteableBitmap(4, 3).SaveJpeg(jpeg, 4, 3, 0, 90));
            string name = Phone.NewFolder();
            Storage.I.CreateFile(name + ".jpg", jpeg);
            new MediaLibrary().SavePicture(name, jpeg.ToArray());

            // The isostore:/ form only has to load without error; the width is checked for the
            // media library forms.
            Ui.Invoke(() => new BitmapImage().SetSource("isostore:/" + name + ".jpg"));
            // Both spellings of the media library prefix, with and without the slash, must find
            // the saved picture of width 4.
            foreach (string lib in new[] { "medialib:", "medialib:/" })
                Assert.Equal(4, Ui.Invoke(() => { var b = new BitmapImage(); b.SetSource(lib + name); return b.PixelWidth; }));
            // Any other string is taken as a URI and kept as the bitmap's UriSource.
            var fromUri = Ui.Invoke(() => { var b = new BitmapImage(); b.SetSource("http://example.com/a.png"); return b; });
            Assert.Equal("http://example.com/a.png", fromUri.UriSource.OriginalString);
        }

        [Fact]
        public void A_photo_taken_is_found_by_name_in_the_media_library()
        {
            Phone.Use();
            var photo = new byte[] { 0xFF, 0xD8, 1, 2, 3, 0xFF, 0xD9 };
            // Another picture is saved first with different bytes, so finding the photo by name
            // has an item to pass over.
            new MediaLibrary().SavePicture("decoy", new byte[] { 0xFF, 0xD8, 9, 9, 9, 0xFF, 0xD9 });
            // The simulated camera returns these bytes; it is reset in finally so other tests get
            // no photo.
            Device.Camera = () => new MemoryStream(photo);
            string found = null, taken = null;
            try
            {
                var task = new CameraCaptureTask();
                task.Completed += (s, r) => { taken = r.OriginalFileName; found = r.GetFileName(); };
                task.Show();
                Assert.True(Phone.Until(() => found != null));
            }
            finally { Device.Camera = null; }
            // OriginalFileName is a path under the Camera Roll folder, and GetFileName gives the
            // bare name that path ends with.
            Assert.EndsWith(@"\Camera Roll\" + found + ".jpg", taken);
        }

        [Fact]
        public void Converters_turn_paths_into_images_and_brushes_into_colours_and_back()
        {
            var path = new ImagePathConverter();
            string file = Path.GetTempFileName();
            // Null gives null, a web address gives an image, a path to no file gives null, and an
            // existing file gives a BitmapImage whose UriSource is that file's URI.
            Assert.Null(path.Convert(null, null, null, null));
            Assert.IsAssignableFrom<ImageSource>(Ui.Invoke(() => path.Convert("http://example.com/a.png", null, null, null)));
            Assert.Null(path.Convert(file + ".none", null, null, null));
            Assert.Equal(new Uri(file), Ui.Invoke(() => ((BitmapImage)path.Convert(file, null, null, null)).UriSource));
            File.Delete(file);

            var brush = new BrushToColorConverter();
            var c = Color.FromArgb(0x80, 0x10, 0x20, 0x30);
            Assert.Equal(c, Ui.Invoke(() => brush.Convert(new SolidColorBrush(c), null, null, null)));
            // Anything that is not a brush converts to a colour with all four channels zero.
            Assert.Equal(Color.FromArgb(0, 0, 0, 0), brush.Convert("no brush", null, null, null));
            // ConvertBack takes an #AARRGGBB string or a Color and makes a SolidColorBrush; an int
            // is refused with NotSupportedException.
            Assert.Equal(c, Ui.Invoke(() => ((SolidColorBrush)brush.ConvertBack("#80102030", null, null, null)).Color));
            Assert.Equal(c, Ui.Invoke(() => ((SolidColorBrush)brush.ConvertBack(c, null, null, null)).Color));
            Assert.Throws<NotSupportedException>(() => brush.ConvertBack(5, null, null, null));
        }

        [Fact]
        public void Graph_points_sort_by_x_and_label_x_rounded_and_y_to_two_places()
        {
            var points = new List<BasicGraphData> { new BasicGraphData(3, 1f), new BasicGraphData(1, 2.5f) };
            // Sort orders points by x, so 3 and 1 become 1, 3.
            points.Sort();
            Assert.Equal(new[] { 1, 3 }, points.Select(p => p.x));
            // GetXText labels the value passed in, not the point's own x: 2.5 becomes "3" on the
            // point whose x is 1.
            Assert.Equal("3", points[0].GetXText(2.5));
            // Y is written with two decimals; the comma is replaced because the current culture
            // may use it as the decimal separator.
            Assert.Equal("1.00", points[0].GetYText(1).Replace(',', '.'));
            // GenerateRandomGraph(50) gives 49 points with x from 1 to 49.
            Assert.Equal(Enumerable.Range(1, 49).Select(i => (double)i), BasicGraphData.GenerateRandomGraph(50).Select(p => p.GetX()));
        }

        [Fact]
        public void Small_helpers_name_members_convert_ids_keep_lists_by_identity_and_copy_streams()
        {
            var e = new BaseEntry();
            // The member name comes from the lambda's body, also through the
            // ExpressionName<object> form, where the bool member is wrapped in a conversion to
            // object.
            Assert.Equal("Title", ExpressionHelper.ExpressionName(() => e.Title));
            Assert.Equal("IsSelected", ExpressionHelper.ExpressionName<object>(() => e.IsSelected));
            // A long turned into a Guid and back comes out unchanged.
            Assert.Equal(1234567890123L, 1234567890123L.ToGuid().ToInt64());

            var list = new List<Named> { new Named { Title = "a", Note = "1" } };
            var again = new Named { Title = "a", Note = "2" };
            // Named overrides only GetHashCode, built from Title, and these assertions expect
            // another Named with the same title to count as the same item. With false, the
            // original stays; with true, the new one replaces it.
            IListExtensions.Add(list, again, false);
            Assert.Equal("1", list.Single().Note);
            IListExtensions.Add(list, again, true);
            Assert.Same(again, list.Single());
            // Remove matches the same way, so a new Named titled "a" removes the stored one.
            IListExtensions.Remove(list, new Named { Title = "a" });
            Assert.Empty(list);

            // These 20000 bytes repeat every 256, so a skipped or misplaced block would show in
            // the comparison.
            var data = Enumerable.Range(0, 20000).Select(i => (byte)i).ToArray();
            var copy = new MemoryStream();
            StreamExtensions.CopyTo(new MemoryStream(data), copy);
            Assert.Equal(data, copy.ToArray());
        }
    }
}
