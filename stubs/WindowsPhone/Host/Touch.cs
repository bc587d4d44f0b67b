// Stands in for the Windows Phone platform: the user's touches and keys, as the host gives them. Each
// call runs on the UI thread, raises the events the phone raises for that input (bubbling from the
// element touched to its parents), and returns when the work it queued is done.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhone.Host
{
    /// <summary>The user of the phone: touches, keys, the Back key.</summary>
    public static class Touch
    {
        static void Do(Action a)
        {
            Ui.Invoke(a);
            Ui.WaitIdle();
        }

        #region Gestures
        /// <summary>A tap: press, release (a button clicks, a list item is picked), then Tap.</summary>
        public static void Tap(UIElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            Do(() => TapNow(element));
        }

        static void TapNow(UIElement element)
        {
            CheckVisible(element);
            FocusFor(element);
            PressRelease(element);
            element.RaiseTap(new GestureEventArgs());
        }

        static void PressRelease(UIElement element)
        {
            System.Windows.Input.Touch.Report(element, TouchAction.Down);
            element.RaiseMouseLeftButtonDown(new MouseButtonEventArgs());
            element.RaiseManipulationStarted(new ManipulationStartedEventArgs());
            System.Windows.Input.Touch.Report(element, TouchAction.Up);
            element.RaiseMouseLeftButtonUp(new MouseButtonEventArgs());
            element.RaiseManipulationCompleted(new ManipulationCompletedEventArgs());
        }

        /// <summary>A collapsed element (or one inside a collapsed element) can't be touched.</summary>
        static void CheckVisible(UIElement element)
        {
            for (var e = element; e != null; e = e.VisualParent)
                if (e.Visibility != Visibility.Visible)
                    throw new InvalidOperationException("The element is not visible" + (e is FrameworkElement && !string.IsNullOrEmpty(((FrameworkElement)e).Name) ? " (" + ((FrameworkElement)e).Name + " is collapsed)." : "."));
        }

        /// <summary>Two taps in quick succession: the first tap, the second press and release, then DoubleTap.</summary>
        public static void DoubleTap(UIElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            Do(() =>
            {
                TapNow(element);
                PressRelease(element);
                element.RaiseDoubleTap(new GestureEventArgs());
            });
        }

        /// <summary>A touch held down: press, Hold, then the manipulation ends (no click, no pick).</summary>
        public static void Hold(UIElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            Do(() =>
            {
                CheckVisible(element);
                FocusFor(element);
                System.Windows.Input.Touch.Report(element, TouchAction.Down);
                element.RaiseMouseLeftButtonDown(new MouseButtonEventArgs());
                element.RaiseManipulationStarted(new ManipulationStartedEventArgs());
                element.RaiseHold(new GestureEventArgs());
                System.Windows.Input.Touch.Report(element, TouchAction.Up);
                element.RaiseManipulationCompleted(new ManipulationCompletedEventArgs());
            });
        }


        /// <summary>Drags a slider (or other range) to value: ManipulationStarted, Value (ValueChanged), ManipulationCompleted.</summary>
        public static void Slide(RangeBase range, double value)
        {
            Do(() =>
            {
                System.Windows.Input.Touch.Report(range, TouchAction.Down);
                range.RaiseManipulationStarted(new ManipulationStartedEventArgs());
                range.Value = value;
                System.Windows.Input.Touch.Report(range, TouchAction.Up);
                range.RaiseManipulationCompleted(new ManipulationCompletedEventArgs());
            });
        }

        /// <summary>Moves focus the way a touch does: to the touched control (or its nearest focusable parent,
        /// or the page), so a text box being left raises LostFocus.</summary>
        static void FocusFor(UIElement element)
        {
            for (var e = element; e != null; e = e.VisualParent)
            {
                var c = e as Control;
                if (c != null && c.IsTabStop && c.IsEnabled && !(c is ContentControl && !(c is ButtonBase) && !(c is Page) && !(c is ListBoxItem)))
                {
                    if (FocusManager.GetFocusedElement() != c) c.Focus();
                    return;
                }
            }
        }
        #endregion

        #region Lists
        /// <summary>The element a touch on item index of the list lands on (its container's content).</summary>
        public static UIElement ItemElement(ItemsControl list, int index)
        {
            return Ui.Invoke(() =>
            {
                var c = list.ItemContainerGenerator.ContainerFromIndex(index) as UIElement;
                if (c == null) throw new ArgumentOutOfRangeException("index", "The list has no item " + index + ".");
                return c.VisualChildren.FirstOrDefault() ?? c;
            });
        }


        /// <summary>Picks item index: a tap on it (a list box selects it; a panorama swipes to it).</summary>
        public static void Pick(ItemsControl list, int index)
        {
            var pano = list as Panorama;
            if (pano != null)
            {
                Do(() =>
                {
                    if (index < 0 || index >= list.Items.Count) throw new ArgumentOutOfRangeException("index");
                    pano.Show(list.Items[index], true);
                });
                return;
            }
            Tap(ItemElement(list, index));
        }

        public static void DoubleTapItem(ItemsControl list, int index) { DoubleTap(ItemElement(list, index)); }
        public static void HoldItem(ItemsControl list, int index) { Hold(ItemElement(list, index)); }
        #endregion

        #region Application bar and keys
        /// <summary>The application bar's buttons and (when the menu is enabled) menu items of the page shown.</summary>
        public static IList<IApplicationBarMenuItem> AppBarItems()
        {
            return Ui.Invoke(() =>
            {
                var page = Ui.Page;
                var bar = page == null ? null : page.ApplicationBar;
                if (bar == null || !bar.IsVisible) return new List<IApplicationBarMenuItem>();
                var items = bar.Buttons.OfType<IApplicationBarMenuItem>().ToList();
                if (bar.IsMenuEnabled) items.AddRange(bar.MenuItems.OfType<IApplicationBarMenuItem>());
                return items;
            });
        }

        /// <summary>Touches the application bar's button or menu item whose text is text (surrounding
        /// spaces ignored; an item of that exact case first, else case ignored). Throws when there is none or it is disabled.</summary>
        public static void ClickAppBar(string text)
        {
            Do(() =>
            {
                var want = (text ?? "").Trim();
                var item = AppBarItems().FirstOrDefault(i => (i.Text ?? "").Trim() == want)
                    ?? AppBarItems().FirstOrDefault(i => string.Equals((i.Text ?? "").Trim(), want, StringComparison.OrdinalIgnoreCase));
                if (item == null) throw new InvalidOperationException("The application bar has no item \"" + text + "\".");
                if (!item.IsEnabled) throw new InvalidOperationException("The application bar item \"" + text + "\" is disabled.");
                var f = FocusManager.GetFocusedElement() as Control;
                if (f is TextBox) { var page = Ui.Page; if (page != null) page.Focus(); }
                ((ApplicationBarMenuItem)item).RaiseClick();
            });
        }

        /// <summary>Types text into the box with the phone's keyboard: focus, then per character KeyDown,
        /// the edit (TextChanged) and KeyUp. '\b' is Back, '\n' is Enter.</summary>
        public static void Type(Control box, string text)
        {
            if (!(box is TextBox)) throw new ArgumentException("Not a text box.");
            Do(() =>
            {
                if (FocusManager.GetFocusedElement() != box)
                {
                    var tb = box as TextBox;
                    if (tb != null) tb.Select(tb.Text.Length, 0);
                    box.Focus();
                }
                foreach (var ch in text ?? "") KeyNow(box, ch);
            });
        }

        /// <summary>Replaces the box's text as one edit (select all, then type it).</summary>
        public static void SetText(TextBox box, string text)
        {
            Do(() =>
            {
                if (FocusManager.GetFocusedElement() != box) box.Focus();
                box.SelectAll();
                if (string.IsNullOrEmpty(text)) { if (box.Text.Length > 0) KeyNow(box, '\b'); return; }
                foreach (var ch in text) KeyNow(box, ch);
            });
        }

        /// <summary>Presses key on element (or, when null, on the focused element): KeyDown, the edit a
        /// text box makes, KeyUp.</summary>
        public static void Key(Key key, UIElement element = null)
        {
            Do(() =>
            {
                var target = element ?? FocusManager.GetFocusedElement() as UIElement ?? Ui.Page;
                if (target == null) return;
                char? ch = key == System.Windows.Input.Key.Enter ? '\n' : key == System.Windows.Input.Key.Space ? ' ' : (char?)null;
                if (key >= System.Windows.Input.Key.D0 && key <= System.Windows.Input.Key.D9) ch = (char)('0' + (key - System.Windows.Input.Key.D0));
                if (key >= System.Windows.Input.Key.A && key <= System.Windows.Input.Key.Z) ch = (char)('a' + (key - System.Windows.Input.Key.A));
                var e = new KeyEventArgs(key) { Char = ch };
                Send(target, e);
            });
        }

        static void KeyNow(UIElement target, char ch)
        {
            Send(target, new KeyEventArgs(Map(ch)) { Char = ch == '\b' ? (char?)null : ch });
        }

        static void Send(UIElement target, KeyEventArgs e)
        {
            var tb = target as TextBox;
            if (tb != null) tb.TypeKey(e);
            else
            {
                target.RaiseKeyDown(e);
                target.RaiseKeyUp(new KeyEventArgs(e.Key) { Char = e.Char });
            }
        }

        static Key Map(char ch)
        {
            if (ch >= 'a' && ch <= 'z') return System.Windows.Input.Key.A + (ch - 'a');
            if (ch >= 'A' && ch <= 'Z') return System.Windows.Input.Key.A + (ch - 'A');
            if (ch >= '0' && ch <= '9') return System.Windows.Input.Key.D0 + (ch - '0');
            if (ch == ' ') return System.Windows.Input.Key.Space;
            if (ch == '\n' || ch == '\r') return System.Windows.Input.Key.Enter;
            if (ch == '\b') return System.Windows.Input.Key.Back;
            return System.Windows.Input.Key.Unknown;
        }

        /// <summary>The phone's Back key: the page's OnBackKeyPress may cancel; else the frame goes back,
        /// or at the first page the app closes (Ui.IsAppClosed).</summary>
        public static void Back()
        {
            Do(() =>
            {
                var frame = Ui.Frame;
                if (frame == null) throw new InvalidOperationException("The app has no frame.");
                frame.BackKey();
            });
        }
        #endregion
    }
}
