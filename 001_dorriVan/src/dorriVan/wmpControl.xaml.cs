/*
 * Media player control around a MediaElement, with a position slider and a volume slider. A 500 ms
 * timer refreshes the position text, the volume text and the position slider. It starts when media
 * opens with a known duration and stops when the media ends. While a slider is being dragged, the
 * enclosing Pivot stops receiving hits so that a swipe does not change pages. The position slider
 * also pauses the timer during a drag and seeks on release. A touch-frame handler, active while
 * the control is loaded, restores the Pivot when the finger lifts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Phone.Controls;

namespace dorriVan
{
    public partial class wmpControl : UserControl
    {
        TimeSpan _duration;
        DispatcherTimer _timer;

        public wmpControl()
        {
            InitializeComponent();
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(500);
            _timer.Tick += new EventHandler(ticktock);

            //disables pivot swipe when touching slider, while the control is on the page shown
            Loaded += delegate { Touch.FrameReported += new TouchFrameEventHandler(Touch_FrameReported); };
            // Removing the handler on Unloaded keeps the static Touch.FrameReported event from
            // holding this control after it leaves the page.
            Unloaded += delegate { Touch.FrameReported -= new TouchFrameEventHandler(Touch_FrameReported); };

            // Media does not start playing when its source is set.
            mediaElement.AutoPlay = false;
        }

        void Touch_FrameReported(object sender, TouchFrameEventArgs e)
        {
            // Any lift of the primary touch point re-enables the Pivot, wherever the touch began.
            if (e.GetPrimaryTouchPoint(sliderPosition).Action == TouchAction.Up)
            {
                HitTestVisible(true);
            }
        }

        //called to update slider
        private void ticktock(object sender, EventArgs e)
        {
            // Position is formatted as a time of day built from its ticks, e.g. 75 s shows
            // 00:01:15; volume 0.5 shows as 50 %.
            System.DateTime d = new System.DateTime(mediaElement.Position.Ticks);

            txPosition.Text = d.ToString("HH:mm:ss");
            txVolume.Text = (mediaElement.Volume * 100).ToString("0") + " %";
            sliderPosition.Value = mediaElement.Position.TotalMilliseconds;
        }

        private void mediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            // Without a known duration the slider range is not set and the timer never starts.
            if (mediaElement.NaturalDuration.HasTimeSpan)
            {
                _duration = mediaElement.NaturalDuration.TimeSpan;
                sliderPosition.Maximum = mediaElement.NaturalDuration.TimeSpan.TotalMilliseconds;

                sliderPosition.Value = 0;
                sliderVolume.Value = mediaElement.Volume;
                _timer.Start();
            }
        }

        private void mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            _timer.Stop();
        }

        private void slider_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            //disables pivot swipe when touching slider
            HitTestVisible(false);

            var slider = (Slider)sender;

            if (slider.Name == "sliderPosition")
            {
                // Stopping the timer keeps the ticks from overwriting the value the user is
                // dragging.
                _timer.Stop();
            }
        }

        private void HitTestVisible(bool flag)
        {
            var pv = ControlFinder.FindParent<Pivot>(this);
            if (pv != null) pv.IsHitTestVisible = flag;
        }

        private void slider_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            var slider = (Slider)sender;

            if (slider.Name == "sliderPosition")
            {
                // The slider value is in milliseconds, matching the Maximum set in MediaOpened.
                mediaElement.Position = new TimeSpan(0, 0, 0, 0, (int)sliderPosition.Value);
                _timer.Start();
            }
        }

        private void txPosition_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Tapping the position text toggles the position slider; any other TextBlock wired to
            // this handler toggles the volume slider.
            var s = (sender as TextBlock).Name == "txPosition" ? sliderPosition : sliderVolume;
            if (s.Visibility == Visibility.Collapsed) s.Visibility = Visibility.Visible;
            else s.Visibility = Visibility.Collapsed;
        }

        private void sliderVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // ValueChanged can fire while the XAML is still loading, before mediaElement is
            // assigned.
            if (mediaElement != null)
            {
                mediaElement.Volume = sliderVolume.Value;
            }
        }

        private void sliderPosition_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse presses use the same start and end logic as touch manipulation. Those handlers
            // do not read their event argument, so null is passed.
            slider_ManipulationStarted(sender, null);
        }

        private void sliderPosition_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            slider_ManipulationCompleted(sender, null);
        }
    }
}
