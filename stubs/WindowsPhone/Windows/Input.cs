// Stands in for the Windows Phone platform: input events (touch gestures, mouse, keys, focus).
using System;
using System.Collections.Generic;

namespace System.Windows.Input
{
    public enum Key
    {
        None = 0, Back = 1, Enter = 3, Space = 9,
        D0 = 20, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 30, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        /// <summary>
        /// Only a few keys are defined here. The platform's Key enum also has keys such as Tab,
        /// Shift and Escape at values between these.
        /// </summary>
        Unknown = 255
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        internal KeyEventArgs(Key key) { Key = key; }
        public Key Key { get; internal set; }
        public bool Handled { get { return handled; } set { handled = value; } }
        /// <summary>The character the key types (stand-in detail, used by the text box).</summary>
        internal char? Char { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class MouseButtonEventArgs : RoutedEventArgs
    {
        public bool Handled { get { return handled; } set { handled = value; } }
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class GestureEventArgs : RoutedEventArgs
    {
        public bool Handled { get { return handled; } set { handled = value; } }
    }

    public sealed class ManipulationStartedEventArgs : RoutedEventArgs
    {
        public bool Handled { get { return handled; } set { handled = value; } }
    }

    public sealed class ManipulationCompletedEventArgs : RoutedEventArgs
    {
        public bool Handled { get { return handled; } set { handled = value; } }
    }

    public enum InputScopeNameValue { TimeHour = 22, Number = 29 }

    public sealed class InputScopeName
    {
        public InputScopeNameValue NameValue { get; set; }
    }

    public sealed class InputScope : DependencyObject
    {
        readonly List<InputScopeName> names = new List<InputScopeName>();
        public System.Collections.IList Names { get { return names; } }
    }

    public static class FocusManager
    {
        internal static object focused;
        public static object GetFocusedElement() { return focused; }
    }

    public enum TouchAction { Down = 1, Move = 2, Up = 3 }

    public sealed class TouchPoint
    {
        public TouchAction Action { get; internal set; }
    }

    public delegate void TouchFrameEventHandler(object sender, TouchFrameEventArgs e);

    public sealed class TouchFrameEventArgs : EventArgs
    {
        internal TouchPoint Point;
        /// <summary>
        /// relativeTo is ignored, and the point carries only its action. On the phone, the
        /// TouchPoint also has a Position measured relative to the given element.
        /// </summary>
        public TouchPoint GetPrimaryTouchPoint(UIElement relativeTo) { return Point; }
    }

    /// <summary>The touch panel: every touch frame (down, up) the user makes.</summary>
    public static class Touch
    {
        public static event TouchFrameEventHandler FrameReported;

        internal static void Report(UIElement over, TouchAction action)
        {
            var h = FrameReported;
            if (h == null) return;
            h(null, new TouchFrameEventArgs { Point = new TouchPoint { Action = action } });
        }
    }
}
