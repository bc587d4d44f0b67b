using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Controls;
using WindowsPhone.Host;

namespace Tests.Library
{
    /// <summary>What the library tests share: one device root for the run (the library's singletons keep the
    /// store they first opened), a frame to navigate, a popup to show a control in, and waits.</summary>
    static class Phone
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "wphone-lib-" + Guid.NewGuid().ToString("N"));
        static Popup shown;

        /// <summary>Puts the device root back to the run's own, in case another test moved it.</summary>
        public static void Use() { Device.Root = root; }

        /// <summary>A folder name of the store no other test uses.</summary>
        public static string NewFolder() { Use(); return "t" + Guid.NewGuid().ToString("N").Substring(0, 8); }

        public static bool Until(Func<bool> done, int ms = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(ms);
            while (!done())
            {
                if (DateTime.UtcNow > end) return false;
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>The app's root frame, showing a page (made when there is none).</summary>
        public static void Frame()
        {
            Use();
            Ui.Invoke(() =>
            {
                var app = Application.Current ?? new Application();
                if (!(app.RootVisual is PhoneApplicationFrame)) app.RootVisual = new PhoneApplicationFrame();
            });
            if (Ui.Page != null) return;
            Ui.Invoke(() => Ui.Frame.Navigate(new Uri("/tests;component/Library/MainLikePage.xaml", UriKind.Relative)));
            Until(() => Ui.Page != null);
            Ui.WaitIdle();
        }

        /// <summary>Makes a control on the UI thread and shows it in an open popup (the previous one closes).</summary>
        public static T Show<T>(Func<T> make) where T : UIElement
        {
            Use();
            return Ui.Invoke(() =>
            {
                if (shown != null) shown.IsOpen = false;
                var c = make();
                shown = new Popup { Child = c, IsOpen = true };
                return c;
            });
        }

        /// <summary>Picks the item of that text in the popup menu open now.</summary>
        public static void PickMenu(string text)
        {
            Ui.WaitIdle();
            var menu = Ui.OpenPopups.Select(p => p.Child).OfType<dradaRex.PopupMenu>().Last();
            var list = Ui.Invoke(() => Ui.Descendants(menu).OfType<ListBox>().First());
            int i = Ui.Invoke(() => list.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == text));
            WindowsPhone.Host.Touch.Pick(list, i);
        }
    }
}
