// Stands in for the Windows Phone platform: input events (touch gestures, mouse, keys, focus).
using System;
using System.Collections.Generic;

namespace System.Windows.Input
{
    public enum Key
    {
        None = 0, Back = 1, Tab = 2, Enter = 3, Shift = 4, Ctrl = 5, Alt = 6, CapsLock = 7, Escape = 8, Space = 9,
        PageUp = 10, PageDown = 11, End = 12, Home = 13, Left = 14, Up = 15, Right = 16, Down = 17, Insert = 18, Delete = 19,
        D0 = 20, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 30, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1 = 56, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        NumPad0 = 68, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
        Multiply = 78, Add = 79, Subtract = 80, Decimal = 81, Divide = 82,
        Unknown = 255
    }

    [Flags]
    public enum ModifierKeys { None = 0, Alt = 1, Control = 2, Shift = 4, Windows = 8, Apple = 8 }

    public class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs() { }
        internal KeyEventArgs(Key key, int platformKeyCode) { Key = key; PlatformKeyCode = platformKeyCode; }
        public Key Key { get; internal set; }
        public int PlatformKeyCode { get; internal set; }
        public bool Handled { get { return handled; } set { handled = value; } }
        /// <summary>The character the key types (stand-in detail, used by the text box).</summary>
        internal char? Char { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class MouseEventArgs : RoutedEventArgs
    {
        internal Point position;
        public Point GetPosition(UIElement relativeTo) { return position; }
        public StylusDevice StylusDevice { get { return new StylusDevice(); } }
    }

    public sealed class StylusDevice
    {
        public bool Inverted { get { return false; } }
        public TabletDeviceType DeviceType { get { return TabletDeviceType.Touch; } }
    }

    public enum TabletDeviceType { Mouse, Stylus, Touch }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public class MouseButtonEventArgs : MouseEventArgs
    {
        public bool Handled { get { return handled; } set { handled = value; } }
        public int ClickCount { get; internal set; }
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class GestureEventArgs : RoutedEventArgs
    {
        internal Point position;
        public bool Handled { get { return handled; } set { handled = value; } }
        public Point GetPosition(UIElement relativeTo) { return position; }
    }

    public struct ManipulationDelta
    {
        public Point Translation { get; internal set; }
        public Point Scale { get; internal set; }
    }

    public struct ManipulationVelocities
    {
        public Point LinearVelocity { get; internal set; }
    }

    public sealed class ManipulationStartedEventArgs : RoutedEventArgs
    {
        public bool Handled { get { return handled; } set { handled = value; } }
        public UIElement ManipulationContainer { get; internal set; }
        public Point ManipulationOrigin { get; internal set; }
        public void Complete() { }
    }

    public sealed class ManipulationDeltaEventArgs : RoutedEventArgs
    {
        public bool Handled { get { return handled; } set { handled = value; } }
        public UIElement ManipulationContainer { get; internal set; }
        public ManipulationDelta CumulativeManipulation { get; internal set; }
        public ManipulationDelta DeltaManipulation { get; internal set; }
        public bool IsInertial { get; internal set; }
        public void Complete() { }
    }

    public sealed class ManipulationCompletedEventArgs : RoutedEventArgs
    {
        public bool Handled { get { return handled; } set { handled = value; } }
        public UIElement ManipulationContainer { get; internal set; }
        public ManipulationDelta TotalManipulation { get; internal set; }
        public ManipulationVelocities FinalVelocities { get; internal set; }
        public bool IsInertial { get; internal set; }
    }

    public interface ICommand
    {
        event EventHandler CanExecuteChanged;
        bool CanExecute(object parameter);
        void Execute(object parameter);
    }

    public enum InputScopeNameValue
    {
        Default = 0, Url = 1, FullFilePath = 2, FileName = 3, EmailUserName = 4, EmailSmtpAddress = 5,
        Number = 29, TelephoneNumber = 32, Digits = 28, Text = 49, Chat = 50, Search = 51, NameOrPhoneNumber = 52,
        EmailNameOrAddress = 53, Maps = 55, NumberFullWidth = 56, TimeHour = 22, TimeMinorSec = 23, CurrencyAmount = 20
    }

    public sealed class InputScopeName
    {
        public InputScopeName() { }
        public InputScopeName(InputScopeNameValue nameValue) { NameValue = nameValue; }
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

    public sealed class TouchDevice
    {
        public int Id { get; internal set; }
        public UIElement DirectlyOver { get; internal set; }
    }

    public sealed class TouchPoint
    {
        public TouchAction Action { get; internal set; }
        public Point Position { get; internal set; }
        public Size Size { get; internal set; }
        public TouchDevice TouchDevice { get; internal set; }
    }

    public delegate void TouchFrameEventHandler(object sender, TouchFrameEventArgs e);

    public sealed class TouchFrameEventArgs : EventArgs
    {
        internal TouchPoint Point;
        public int Timestamp { get; internal set; }
        public TouchPoint GetPrimaryTouchPoint(UIElement relativeTo) { return Point; }
        public TouchPointCollection GetTouchPoints(UIElement relativeTo) { var c = new TouchPointCollection(); c.Add(Point); return c; }
        public void SuspendMousePromotionUntilTouchUp() { }
    }

    public sealed class TouchPointCollection : System.Collections.ObjectModel.Collection<TouchPoint> { }

    /// <summary>The touch panel: every touch frame (down, up) the user makes.</summary>
    public static class Touch
    {
        public static event TouchFrameEventHandler FrameReported;

        internal static void Report(UIElement over, TouchAction action)
        {
            var h = FrameReported;
            if (h == null) return;
            var p = new TouchPoint { Action = action, TouchDevice = new TouchDevice { Id = 1, DirectlyOver = over } };
            h(null, new TouchFrameEventArgs { Point = p, Timestamp = Environment.TickCount });
        }
    }
}
