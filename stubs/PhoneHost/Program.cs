// Stands in for the Windows Phone platform: the example host. It does the phone's part and no more:
// creates the App, navigates its frame to the manifest's start page, then works line by line from
// standard input, showing the current page after each touch.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using WindowsPhone.Host;
using Touch = WindowsPhone.Host.Touch;

namespace PhoneHost
{
    static class Program
    {
        const string Help = "touches: show | tap NAME|TEXT | dtap NAME|TEXT | hold NAME|TEXT | pick LIST N|TEXT | dtapitem LIST N|TEXT"
            + " | holditem LIST N|TEXT | click APPBAR-TEXT | type BOX TEXT | key BOX KEY | back | quit;"
            + " a message box is answered with ok, cancel, yes or no";

        static int Main()
        {
            Device.Told += what => Console.WriteLine("[phone] " + what);
            Ui.MessageBoxAnswerer = Answer;
            var app = typeof(wPhoExplorer.App);
            Ui.Start(() => new wPhoExplorer.App(), new Uri("/" + StartPage(app.Assembly), UriKind.Relative));
            Ui.Settle();
            Show();
            Console.WriteLine(Help);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                if (line == "quit") break;
                try { Touch1(line); }
                catch (Exception ex) { Console.WriteLine("! " + ex.Message); }
                Ui.Settle();
                foreach (var e in Ui.Errors) Console.WriteLine("! " + e.Message);
                Ui.ClearErrors();
                if (Ui.IsAppClosed) { Console.WriteLine("[phone] the app closed"); break; }
                Show();
            }
            return 0;
        }

        static string StartPage(System.Reflection.Assembly asm)
        {
            using (var s = asm.GetManifestResourceStream("WMAppManifest.xml"))
            {
                var task = XDocument.Load(s).Descendants().First(e => e.Name.LocalName == "DefaultTask");
                return (string)task.Attribute("NavigationPage");
            }
        }

        static MessageBoxResult Answer(MessageBoxInfo box)
        {
            Console.WriteLine("[message] " + box + (box.Button == MessageBoxButton.OKCancel ? "   (ok / cancel)" : "   (ok)"));
            // Unlike the phone, where the user taps a button, the answer comes from standard
            // input. End of input counts as ok, and any word other than cancel or no gives OK.
            var a = (Console.ReadLine() ?? "ok").Trim().ToLowerInvariant();
            Console.WriteLine("> " + a);
            return a == "cancel" || a == "no" ? MessageBoxResult.Cancel : MessageBoxResult.OK;
        }

        #region Touches
        static void Touch1(string line)
        {
            var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = parts[0].ToLowerInvariant(), arg = parts.Length > 1 ? parts[1] : null, rest = parts.Length > 2 ? parts[2] : null;
            switch (verb)
            {
                case "show": break;
                case "tap": Touch.Tap(Element(line.Substring(4).Trim())); break;
                case "dtap": Touch.DoubleTap(Element(line.Substring(5).Trim())); break;
                case "hold": Touch.Hold(Element(line.Substring(5).Trim())); break;
                case "pick": Touch.Pick(List(arg), Index(List(arg), rest)); break;
                case "dtapitem": Touch.DoubleTapItem(List(arg), Index(List(arg), rest)); break;
                case "holditem": Touch.HoldItem(List(arg), Index(List(arg), rest)); break;
                case "click": Touch.ClickAppBar(line.Substring(6).Trim()); break;
                case "type": Touch.SetText(Named<TextBox>(arg), rest ?? ""); break;
                case "key": Touch.Key((Key)Enum.Parse(typeof(Key), rest, true), Named<UIElement>(arg)); break;
                case "back": Touch.Back(); break;
                default: Console.WriteLine(Help); break;
            }
        }

        static T Named<T>(string name) where T : class
        {
            var e = Ui.Find<T>(name);
            if (e == null) throw new InvalidOperationException("Nothing named " + name + " is shown.");
            return e;
        }

        /// <summary>An element by its name, else a visible button or text showing that text.</summary>
        static UIElement Element(string nameOrText)
        {
            var e = Ui.Find<UIElement>(nameOrText);
            if (e != null) return e;
            e = Ui.Invoke(() => Roots().SelectMany(Ui.Descendants).OfType<UIElement>()
                .Where(x => Visible(x) && Text(x) == nameOrText).OrderBy(x => x is TextBlock ? 1 : 0).FirstOrDefault());
            if (e == null) throw new InvalidOperationException("Nothing named or showing " + nameOrText + " is shown.");
            return e;
        }

        static ItemsControl List(string name) { return Named<ItemsControl>(name); }

        static int Index(ItemsControl list, string nOrText)
        {
            int n;
            if (int.TryParse(nOrText, out n)) return n;
            return Ui.Invoke(() =>
            {
                for (int i = 0; i < list.Items.Count; i++)
                    if (ItemText(list, i).Split(new[] { " | " }, StringSplitOptions.None).Contains(nOrText)) return i;
                throw new InvalidOperationException(nOrText + " is not in the list.");
            });
        }
        #endregion

        #region Showing the screen
        static IEnumerable<DependencyObject> Roots()
        {
            var page = Ui.Page;
            if (page != null) yield return page;
            foreach (var p in Ui.OpenPopups) if (p.Child != null) yield return p.Child;
        }

        static void Show()
        {
            Ui.Invoke(() =>
            {
                var page = Ui.Page;
                Console.WriteLine("== " + (page == null ? "(no page)" : page.GetType().Name));
                if (page != null) Print(page, "  ");
                var bar = Touch.AppBarItems();
                if (bar.Count > 0) Console.WriteLine("  app bar: " + string.Join(" | ", bar.Select(b => b.Text)));
                foreach (var p in Ui.OpenPopups.Where(p => p.Child != null))
                {
                    Console.WriteLine("  -- popup");
                    Print(p.Child, "    ");
                }
            });
            var tray = Ui.TrayText;
            if (tray != null) Console.WriteLine("  tray: " + tray);
        }

        static void Print(DependencyObject d, string indent)
        {
            var ui = d as UIElement;
            if (ui != null && ui.Visibility != Visibility.Visible) return;
            var pan = d as Panorama;
            if (pan != null) Console.WriteLine(indent + "panorama: " + pan.Title + "  (showing " + Header(pan.SelectedItem) + ")");
            var pi = d as PanoramaItem;
            if (pi != null) Console.WriteLine(indent + "[" + pi.Header + "]");
            var list = d as ItemsControl;
            if (list != null && !(d is Panorama))
            {
                var name = ((FrameworkElement)d).Name;
                Console.WriteLine(indent + "list " + name + ":");
                for (int i = 0; i < list.Items.Count; i++)
                {
                    var container = list.ItemContainerGenerator.ContainerFromIndex(i);
                    if (container == null) continue; // not presented by the list's template
                    var lbi = container as ListBoxItem;
                    Console.WriteLine(indent + "  " + i + ". " + ItemText(list, i) + (lbi != null && lbi.IsSelected ? "  (selected)" : ""));
                }
                return;
            }
            var text = Text(d);
            if (text != null)
            {
                var fe = (FrameworkElement)d;
                string kind = d is TextBox ? "box" : d is ToggleButton ? "check " + (((ToggleButton)d).IsChecked == true ? "[x]" : "[ ]") : d is ButtonBase ? "button" : null;
                Console.WriteLine(indent + (kind == null ? "" : kind + " ") + (string.IsNullOrEmpty(fe.Name) ? "" : fe.Name + ": ") + text);
                return;
            }
            int n = VisualTreeHelper.GetChildrenCount(d);
            for (int i = 0; i < n; i++) Print(VisualTreeHelper.GetChild(d, i), indent);
        }

        static string Header(object item) { var pi = item as PanoramaItem; return pi == null ? "" : "" + pi.Header; }

        static bool Visible(UIElement e)
        {
            for (var d = (DependencyObject)e; d != null; d = VisualTreeHelper.GetParent(d))
                if (d is UIElement && ((UIElement)d).Visibility != Visibility.Visible) return false;
            return true;
        }

        /// <summary>What an element shows as text (null: nothing of its own).</summary>
        static string Text(DependencyObject d)
        {
            if (d is TextBlock)
            {
                for (var p = VisualTreeHelper.GetParent(d); p != null; p = VisualTreeHelper.GetParent(p)) if (p is ButtonBase) return null;
                return string.IsNullOrEmpty(((TextBlock)d).Text) ? null : ((TextBlock)d).Text;
            }
            if (d is TextBox) return ((TextBox)d).Text;
            var cc = d as ContentControl;
            if (cc != null && (d is ButtonBase) && cc.Content is string) return (string)cc.Content;
            return null;
        }

        static string ItemText(ItemsControl list, int i)
        {
            var container = list.ItemContainerGenerator.ContainerFromIndex(i);
            var texts = container == null ? new List<string>() : Ui.Descendants(container).Select(Text).Where(t => t != null).ToList();
            return texts.Count > 0 ? string.Join(" | ", texts) : "" + list.Items[i];
        }
        #endregion
    }
}
