// Stands in for the Windows Phone platform: the simple controls (text, buttons, check boxes, sliders,
// images, media). Each keeps its values and raises its events when the host gives it input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    [ContentProperty("Text")]
    public sealed class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(""));
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(TextBlock), null);
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(TextBlock), new PropertyMetadata(20.0));
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(TextBlock), new PropertyMetadata(TextWrapping.NoWrap));
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(TextBlock), new PropertyMetadata(TextAlignment.Left));


        public string Text { get { return (string)GetValue(TextProperty) ?? ""; } set { SetValue(TextProperty, value ?? ""); } }
        public Brush Foreground { get { return (Brush)GetValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public TextWrapping TextWrapping { get { return (TextWrapping)GetValue(TextWrappingProperty); } set { SetValue(TextWrappingProperty, value); } }
        public TextAlignment TextAlignment { get { return (TextAlignment)GetValue(TextAlignmentProperty); } set { SetValue(TextAlignmentProperty, value); } }
        /// <summary>
        /// A plain property in this stub, where the platform's TextBlock backs FontWeight with a
        /// dependency property; here no binding or style can set it.
        /// </summary>
        public FontWeight FontWeight { get; set; }
        public override string ToString() { return Text; }

        /// <summary>No text is laid out: a width of about half the font size per character, a line's height per line.</summary>
        internal override Size? NaturalSize
        {
            get
            {
                var lines = Text.Split('\n');
                return new Size(Math.Ceiling(lines.Max(l => l.Length) * FontSize * 0.55), Math.Ceiling(lines.Length * FontSize * 1.33));
            }
        }
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);
    public class TextChangedEventArgs : RoutedEventArgs { }

    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata("", (d, e) => ((TextBox)d).TextChangedCore()));
        public static readonly DependencyProperty InputScopeProperty = DependencyProperty.Register("InputScope", typeof(InputScope), typeof(TextBox), null);

        int selectionStart, selectionLength;

        public string Text { get { return (string)GetValue(TextProperty) ?? ""; } set { SetValue(TextProperty, value ?? ""); } }
        public InputScope InputScope { get { return (InputScope)GetValue(InputScopeProperty); } set { SetValue(InputScopeProperty, value); } }

        public event TextChangedEventHandler TextChanged;

        public int SelectionStart
        {
            get { return Math.Min(selectionStart, Text.Length); }
            set { if (value < 0) throw new ArgumentOutOfRangeException("value"); selectionStart = Math.Min(value, Text.Length); selectionLength = Math.Min(selectionLength, Text.Length - selectionStart); }
        }

        public int SelectionLength
        {
            get { return Math.Max(0, Math.Min(selectionLength, Text.Length - SelectionStart)); }
            set { if (value < 0) throw new ArgumentOutOfRangeException("value"); selectionLength = Math.Min(value, Text.Length - SelectionStart); }
        }


        public void Select(int start, int length)
        {
            if (start < 0 || length < 0) throw new ArgumentOutOfRangeException();
            selectionStart = Math.Min(start, Text.Length);
            selectionLength = Math.Min(length, Text.Length - selectionStart);
        }

        public void SelectAll() { Select(0, Text.Length); }

        void TextChangedCore()
        {
            if (selectionStart > Text.Length) selectionStart = Text.Length;
            if (selectionStart + selectionLength > Text.Length) selectionLength = Text.Length - selectionStart;
            var h = TextChanged; if (h != null) h(this, new TextChangedEventArgs { OriginalSource = this });
        }

        /// <summary>A key typed on the phone's keyboard: the key events around the edit it makes.</summary>
        internal void TypeKey(KeyEventArgs e)
        {
            RaiseKeyDown(e);
            if (!e.Handled && IsEnabled)
            {
                string t = Text;
                int s = SelectionStart, l = SelectionLength;
                if (e.Key == Key.Back)
                {
                    if (l > 0) { t = t.Remove(s, l); }
                    else if (s > 0) { t = t.Remove(s - 1, 1); s--; }
                    selectionStart = s; selectionLength = 0;
                    Text = t;
                }
                else if (e.Char.HasValue && e.Key != Key.Enter)
                {
                    t = t.Substring(0, s) + e.Char.Value + t.Substring(s + l);
                    selectionStart = s + 1; selectionLength = 0;
                    Text = t;
                }
            }
            var up = new KeyEventArgs(e.Key) { Char = e.Char };
            RaiseKeyUp(up);
        }
    }


    public class Button : ButtonBase { }

    public class CheckBox : ToggleButton { }


    public class Image : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(Image), new PropertyMetadata(null, (d, e) => ((Image)d).SourceChanged(e.NewValue as ImageSource)));
        public ImageSource Source { get { return (ImageSource)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }
        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;
        public event EventHandler<RoutedEventArgs> ImageOpened;

        EventHandler<RoutedEventArgs> onOpened;
        EventHandler<ExceptionRoutedEventArgs> onFailed;
        System.Windows.Media.Imaging.BitmapImage watched;

        /// <summary>The image shows a bitmap: it loads (a delayed one too) and ImageOpened or ImageFailed follows once.</summary>
        void SourceChanged(ImageSource s)
        {
            if (watched != null) { watched.ImageOpened -= onOpened; watched.ImageFailed -= onFailed; watched = null; }
            if (s == null) return;
            bool done = false;
            Action<Exception> finish = error => Dispatcher.BeginInvoke(new Action(() =>
            {
                if (done || Source != s) return;
                done = true;
                if (error != null) { var f = ImageFailed; if (f != null) f(this, new ExceptionRoutedEventArgs(error) { OriginalSource = this }); }
                else { var o = ImageOpened; if (o != null) o(this, new RoutedEventArgs { OriginalSource = this }); }
            }));
            var bi = s as System.Windows.Media.Imaging.BitmapImage;
            var bs = s as System.Windows.Media.Imaging.BitmapSource;
            if (bi != null)
            {
                watched = bi;
                onOpened = (o, e) => finish(null);
                onFailed = (o, e) => finish(e.ErrorException ?? new Exception("The image failed."));
                bi.ImageOpened += onOpened;
                bi.ImageFailed += onFailed;
                if (bi.PixelWidth > 0) finish(null);
                else if (bi.UriSource != null && (bi.CreateOptions & System.Windows.Media.Imaging.BitmapCreateOptions.DelayCreation) != 0)
                    bi.CreateOptions &= ~System.Windows.Media.Imaging.BitmapCreateOptions.DelayCreation;
            }
            else if (bs != null) finish(null);
        }
    }

    public class Slider : RangeBase
    {
        public Slider() { Maximum = 10; }
    }


    /// <summary>
    /// Only four of the platform's media states are here. There is no Buffering or Paused, and this
    /// stub's MediaElement has no Pause method, so playing can only run to its end or restart by
    /// reopening.
    /// </summary>
    public enum MediaElementState { Closed, Opening, Playing, Stopped }

    /// <summary>The phone's media player. Nothing is heard: opening a source reads its length when the
    /// host knows it (WindowsPhone.Host.Ui.MediaLengthOf), Play runs the position on the UI thread's clock.</summary>
    public class MediaElement : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Uri), typeof(MediaElement), new PropertyMetadata(null, (d, e) => ((MediaElement)d).Open()));
        public static readonly DependencyProperty VolumeProperty = DependencyProperty.Register("Volume", typeof(double), typeof(MediaElement), new PropertyMetadata(0.5));

        DateTime playStart;
        TimeSpan posAtStart;
        System.Windows.Threading.DispatcherTimer endTimer;
        System.IO.Stream stream;

        public MediaElement() { AutoPlay = true; NaturalDuration = new Duration(TimeSpan.Zero); }

        public Uri Source { get { return (Uri)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }
        public double Volume { get { return (double)GetValue(VolumeProperty); } set { SetValue(VolumeProperty, value); } }
        public bool AutoPlay { get; set; }
        public MediaElementState CurrentState { get; private set; }
        public Duration NaturalDuration { get; private set; }

        public TimeSpan Position
        {
            get
            {
                if (CurrentState != MediaElementState.Playing) return posAtStart;
                var p = posAtStart + (DateTime.UtcNow - playStart);
                var len = NaturalDuration.TimeSpan;
                return len > TimeSpan.Zero && p > len ? len : p;
            }
            set { posAtStart = value < TimeSpan.Zero ? TimeSpan.Zero : value; playStart = DateTime.UtcNow; if (CurrentState == MediaElementState.Playing) ScheduleEnd(); }
        }

        public event RoutedEventHandler MediaOpened;
        public event RoutedEventHandler MediaEnded;

        public void SetSource(System.IO.Stream stream) { this.stream = stream; Open(); }

        void Open()
        {
            Stop();
            var src = Source;
            var st = stream;
            if (src == null && st == null) { CurrentState = MediaElementState.Closed; return; }
            CurrentState = MediaElementState.Opening;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                NaturalDuration = new Duration(WindowsPhone.Host.Ui.MediaLengthOf(src, st));
                CurrentState = MediaElementState.Stopped;
                var h = MediaOpened; if (h != null) h(this, new RoutedEventArgs { OriginalSource = this });
                if (AutoPlay) Play();
            }));
        }

        public void Play()
        {
            if (CurrentState == MediaElementState.Playing || CurrentState == MediaElementState.Closed || CurrentState == MediaElementState.Opening) return;
            playStart = DateTime.UtcNow;
            CurrentState = MediaElementState.Playing;
            ScheduleEnd();
        }

        void ScheduleEnd()
        {
            if (endTimer != null) endTimer.Stop();
            var left = NaturalDuration.TimeSpan - Position;
            if (left < TimeSpan.Zero) left = TimeSpan.Zero;
            endTimer = new System.Windows.Threading.DispatcherTimer { Interval = left + TimeSpan.FromMilliseconds(1) };
            endTimer.Tick += (s, e) =>
            {
                endTimer.Stop();
                if (CurrentState != MediaElementState.Playing) return;
                posAtStart = NaturalDuration.TimeSpan;
                CurrentState = MediaElementState.Stopped;
                var h = MediaEnded; if (h != null) h(this, new RoutedEventArgs { OriginalSource = this });
            };
            endTimer.Start();
        }

        /// <summary>
        /// Private in this stub, where the platform's MediaElement has a public Stop that moves
        /// CurrentState to Stopped. This one only cancels the end timer and rewinds the position to
        /// zero, leaving CurrentState as it was.
        /// </summary>
        void Stop()
        {
            if (endTimer != null) endTimer.Stop();
            posAtStart = TimeSpan.Zero;
        }
    }

}

namespace System.Windows.Controls.Primitives
{
    using System.Windows.Controls;

    /// <summary>
    /// The stub clicks only on release after a press on the same button. The platform's ButtonBase
    /// also has a ClickMode (press or hover), which is absent here.
    /// </summary>
    public abstract class ButtonBase : ContentControl
    {

        public bool IsPressed { get; private set; }

        public event RoutedEventHandler Click;

        protected virtual void OnClick()
        {
            var h = Click; if (h != null) h(this, new RoutedEventArgs { OriginalSource = this });
        }


        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (!IsEnabled) return;
            IsPressed = true;
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            bool was = IsPressed;
            IsPressed = false;
            if (!IsEnabled) return;
            e.Handled = true;
            if (was) OnClick();
        }
    }

    public class ToggleButton : ButtonBase
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ToggleButton), new PropertyMetadata(false));

        public bool? IsChecked { get { return (bool?)GetValue(IsCheckedProperty); } set { SetValue(IsCheckedProperty, value); } }


        /// <summary>
        /// The stub has no IsThreeState, so a click only flips between true and false, and null
        /// goes to false. The platform's three-state toggle button goes from true to null instead.
        /// </summary>
        protected override void OnClick()
        {
            IsChecked = IsChecked == false;
            base.OnClick();
        }
    }

    public abstract class RangeBase : Control
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(RangeBase), new PropertyMetadata(0.0, (d, e) => ((RangeBase)d).Coerce()));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(RangeBase), new PropertyMetadata(1.0, (d, e) => ((RangeBase)d).Coerce()));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(RangeBase), new PropertyMetadata(0.0, (d, e) => ((RangeBase)d).ValueChangedCore((double)e.OldValue, (double)e.NewValue)));

        public double Minimum { get { return (double)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double Maximum { get { return (double)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        public double Value { get { return (double)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        void Coerce()
        {
            if (Maximum < Minimum) SetValue(MaximumProperty, Minimum);
            if (Value < Minimum) Value = Minimum;
            else if (Value > Maximum) Value = Maximum;
        }

        void ValueChangedCore(double oldValue, double newValue)
        {
            if (newValue < Minimum) { Value = Minimum; return; }
            if (newValue > Maximum) { Value = Maximum; return; }
            OnValueChanged(oldValue, newValue);
        }

        protected virtual void OnValueChanged(double oldValue, double newValue)
        {
            var h = ValueChanged; if (h != null) h(this, new RoutedPropertyChangedEventArgs<double>(oldValue, newValue) { OriginalSource = this });
        }
    }

}
