using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using WindowsPhone.Host;
using wPhoExplorer;
using Xunit;
using Touch = WindowsPhone.Host.Touch;

namespace Tests.App
{
    /// <summary>Drives the app as PhoneHost does: starts it once, opens a fresh MainPage for each test, and
    /// touches its lists, panorama, app bar, popup menus and prompts. Each test works in its own folder of
    /// the device root. Dispose hands the phone back (a new frame, no answerer) for the other tests.</summary>
    public abstract class AppPhone : IDisposable
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "wphone-app-" + Guid.NewGuid().ToString("N"));
        protected readonly List<string> Told = new List<string>();
        /// <summary>The test's own folder, as the app lists it below '\'.</summary>
        protected readonly string Folder = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);

        static AppPhone()
        {
            // The app's notifications each keep a pool thread asleep; enough threads keep its background work prompt.
            System.Threading.ThreadPool.SetMinThreads(64, 64);
        }

        protected AppPhone()
        {
            Device.Root = root;
            Directory.CreateDirectory(Disk(""));
            Device.Told += OnTold;
            Ui.MessageBoxAnswerer = null;
            Ui.ClearMessageBoxes();
        }

        public void Dispose()
        {
            Device.Told -= OnTold;
            Ui.MessageBoxAnswerer = null;
            Ui.Invoke(() => { foreach (var p in Ui.OpenPopups) p.IsOpen = false; Application.Current.RootVisual = new PhoneApplicationFrame(); });
            Ui.Settle();
        }

        void OnTold(string s) { lock (Told) Told.Add(s); }

        /// <summary>Starts the app (first time) or opens a fresh MainPage at '\' with no back stack.</summary>
        protected MainPage Start()
        {
            Device.Root = root;
            if (!(Application.Current is wPhoExplorer.App))
                Ui.Start(() => new wPhoExplorer.App(), new Uri("/MainPage.xaml", UriKind.Relative));
            else
                Ui.Invoke(() =>
                {
                    Model.I.Files.Filter = "";
                    Ui.Frame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                });
            Ui.Settle();
            Until(() => Model.I.Favorites.DataState != dorriVan.enDataState.Loading && Model.I.Installed.DataState != dorriVan.enDataState.Loading);
            Ui.Invoke(() => { while (Ui.Frame.CanGoBack) Ui.Frame.RemoveBackEntry(); });
            Assert.IsType<MainPage>(Ui.Page);
            return (MainPage)Ui.Page;
        }

        /// <summary>The machine path of a file or folder below the test's folder.</summary>
        protected string Disk(string path) { return Path.Combine(root, Folder, path.Replace('\\', '/')); }

        protected void MakeFiles(params string[] paths)
        {
            foreach (var p in paths)
            {
                if (p.EndsWith("\\")) Directory.CreateDirectory(Disk(p.TrimEnd('\\')));
                else { Directory.CreateDirectory(Path.GetDirectoryName(Disk(p))); File.WriteAllText(Disk(p), "text " + p); }
            }
        }

        protected static T Find<T>(string name) where T : class
        {
            var e = Ui.Find<T>(name);
            Assert.True(e != null, "No element " + name);
            return e;
        }

        protected static void Settle(Action touch) { touch(); Ui.Settle(); }

        /// <summary>Waits (up to 10 s) until done is true on the UI thread.</summary>
        protected static void Until(Func<bool> done)
        {
            var end = DateTime.UtcNow.AddSeconds(10);
            while (!Ui.Invoke(done) && DateTime.UtcNow < end) System.Threading.Thread.Sleep(20);
            Ui.Settle();
        }

        /// <summary>The items a list shows, as text (a folder or file item shows its name).</summary>
        protected static List<string> Items(string list)
        {
            var l = Find<ItemsControl>(list);
            return Ui.Invoke(() => l.Items.Cast<object>().Select(o => o.ToString()).ToList());
        }

        static int Index(ItemsControl list, string text)
        {
            int i = Ui.Invoke(() => list.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == text));
            Assert.True(i >= 0, "No item " + text);
            return i;
        }

        protected static void Pick(string list, string text) { var l = Find<ItemsControl>(list); Settle(() => Touch.Pick(l, Index(l, text))); }

        protected static void DoubleTapItem(string list, string text) { var l = Find<ItemsControl>(list); Settle(() => Touch.DoubleTapItem(l, Index(l, text))); }

        /// <summary>Taps a folder of the folder panel: the first tap selects it, a second one enters it.</summary>
        protected static void TapFolder(string name) { var l = Find<ItemsControl>("lbDirs"); Settle(() => Touch.Tap(Touch.ItemElement(l, Index(l, name)))); }

        protected static void EnterFolder(string name) { TapFolder(name); TapFolder(name); }

        /// <summary>Swipes the panorama to item index (0 favorites, 1 folder, 2 files, 3 installed).</summary>
        protected static void Panel(int index) { var p = Find<Panorama>("myPanorama"); Settle(() => Touch.Pick(p, index)); }

        protected static void Menu(string text) { Settle(() => Touch.ClickAppBar(text)); }

        protected static void TapButton(string content)
        {
            var root = (DependencyObject)Ui.Page;
            var b = Ui.Invoke(() => Ui.Descendants(root).OfType<ContentControl>().First(c => (c.Content ?? "").ToString() == content));
            Settle(() => Touch.Tap(b));
        }

        /// <summary>"actions" on the panel shown, then the menu's item of that text.</summary>
        protected static void Action(string text)
        {
            Menu("actions");
            var menu = Ui.OpenPopups.Select(p => p.Child).OfType<dradaRex.PopupMenu>().Last();
            var list = Ui.Invoke(() => Ui.Descendants(menu).OfType<ListBox>().First());
            Settle(() => Touch.Pick(list, Index(list, text)));
        }

        /// <summary>Answers the open prompt with text and ok.</summary>
        protected static void Prompt(string text)
        {
            Settle(() => Touch.SetText(Find<TextBox>("txValue"), text));
            Settle(() => Touch.Tap(Find<Button>("btOk")));
        }

        protected static string Header(string item) { var pi = Find<PanoramaItem>(item); return Ui.Invoke(() => (string)pi.Header); }

        protected static string Text(string name) { var t = Find<TextBlock>(name); return Ui.Invoke(() => t.Text); }

        /// <summary>Records every text the tray's indicator shows (notifications come and go on their own).</summary>
        protected sealed class TrayWatch : FrameworkElement
        {
            public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TrayWatch),
                new PropertyMetadata(null, (d, e) => { if (!string.IsNullOrEmpty((string)e.NewValue)) lock (((TrayWatch)d).Texts) ((TrayWatch)d).Texts.Add((string)e.NewValue); }));
            public readonly List<string> Texts = new List<string>();
        }

        protected static TrayWatch WatchTray()
        {
            return Ui.Invoke(() =>
            {
                var w = new TrayWatch();
                w.SetBinding(TrayWatch.TextProperty, new System.Windows.Data.Binding("Text") { Source = Microsoft.Phone.Shell.SystemTray.ProgressIndicator });
                return w;
            });
        }

        protected static List<string> Messages() { var m = Ui.MessageBoxes.Select(b => b.Text).ToList(); Ui.ClearMessageBoxes(); return m; }
    }
}
