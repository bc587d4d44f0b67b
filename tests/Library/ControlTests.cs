/*
 * Drives the library's input controls through the simulated phone. Each test builds a control on
 * the UI thread with Phone.Show, acts on it through Touch, and reads its state back with
 * Ui.Invoke, because control properties belong to the UI thread. The number and time boxes are
 * checked for the text they keep and the Value it parses to. The list boxes are checked for how a
 * selection reaches the BaseEntry items and what the hold menu offers. The media control is
 * checked for how its sliders and labels follow a MediaElement.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using dorriVan;
using WindowsPhone.Host;
using Xunit;
using Touch = WindowsPhone.Host.Touch;

namespace Tests.Library
{
    /// <summary>
    /// The shared "phone" collection keeps these tests from running in parallel with the other
    /// tests that use the one device, frame and popup.
    /// </summary>
    [Collection("phone")]
    public class ControlTests
    {
        /// <summary>
        /// Focuses the box and puts an empty selection at that index, so the next typed key lands
        /// at that position.
        /// </summary>
        static void Caret(TextBox box, int at) { Ui.Invoke(() => { box.Focus(); box.Select(at, 0); }); }

        [Fact]
        public void A_number_box_takes_a_typed_number_as_its_Value_and_refuses_other_keys()
        {
            // Before anything is typed, a new box shows zero with two decimals.
            var box = Phone.Show(() => new wNumTextBox());
            Assert.Equal("0.00", Ui.Invoke(() => box.Text));
            Assert.Equal(0.0, Ui.Invoke(() => box.Value));
            // The x is refused, so the text keeps only the part that parses, and Value follows it.
            Touch.SetText(box, "12.5x");
            Assert.Equal("12.5", Ui.Invoke(() => box.Text));
            Assert.Equal(12.5, Ui.Invoke(() => box.Value));

            // Setting Value from code rounds the shown text to two places: 3.14159 becomes "3.14".
            Ui.Invoke(() => box.Value = 3.14159);
            Assert.Equal("3.14", Ui.Invoke(() => box.Text));
        }

        [Fact]
        public void An_integer_box_refuses_a_leading_zero_and_a_fraction()
        {
            var box = Phone.Show(() => new wNumTextBox { Type = wNumTextBoxEnum.Integer });
            // The trailing point is dropped because an integer box takes no fraction, which leaves
            // -12.
            Touch.SetText(box, "-12.");
            Assert.Equal("-12", Ui.Invoke(() => box.Text));
            Assert.Equal(-12, Ui.Invoke(() => box.Value));
            // Typed key by key, "012" ends as "0": once the text is a lone zero, the digits that
            // would follow it are refused.
            Touch.SetText(box, "012");
            Assert.Equal("0", Ui.Invoke(() => box.Text));
        }

        [Fact]
        public void A_time_box_overwrites_the_digit_at_the_caret_and_refuses_a_wrong_time()
        {
            // This culture's time separator is a dot, and it is current only while the box is
            // built; the assertion below shows the box still writes a colon.
            var dot = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            dot.DateTimeFormat.TimeSeparator = ".";
            var box = Phone.Show(() =>
            {
                var was = CultureInfo.CurrentCulture;
                CultureInfo.CurrentCulture = dot;
                try { return new wTimeTextBox { Value = new TimeSpan(12, 30, 0) }; }
                finally { CultureInfo.CurrentCulture = was; }
            });
            Assert.Equal("12:30", Ui.Invoke(() => box.Text));
            // With the caret before the first hour digit, typing 3 would make hour 32, so the key
            // is refused and the text stays.
            Caret(box, 0);
            Touch.Type(box, "3");
            Assert.Equal("12:30", Ui.Invoke(() => box.Text));
            // The caret is still at 0 after the refused key, so 0 and 9 overwrite the two hour
            // digits in turn: 12:30 becomes 02:30, then 09:30.
            Touch.Type(box, "09");
            Assert.Equal(new TimeSpan(9, 30, 0), Ui.Invoke(() => box.Value));
            // The dependency property holds the same TimeSpan as the Value getter, so a binding
            // sees the typed time.
            Assert.Equal(new TimeSpan(9, 30, 0), Ui.Invoke(() => box.GetValue(wTimeTextBox.ValueProperty)));
        }

        [Fact]
        public void A_list_box_copies_its_selection_to_the_items()
        {
            var items = new[] { new BaseEntry { Title = "a" }, new BaseEntry { Title = "b" } };
            var list = Phone.Show(() => new MUI_ListBox { ItemsSource = items });
            // Picking row 0 marks its BaseEntry selected. Picking row 1 then clears it, because
            // the list is not yet in multiple mode.
            Touch.Pick(list, 0);
            Assert.True(items[0].IsSelected);
            Touch.Pick(list, 1);
            Assert.False(items[0].IsSelected);
            Assert.True(items[1].IsSelected);
        }

        [Fact]
        public void Holding_a_list_with_a_selection_offers_select_all_deselect_all_and_the_mode()
        {
            var items = new[] { new BaseEntry { Title = "a" }, new BaseEntry { Title = "b" } };
            var list = Phone.Show(() => new MUI_ListBox { ItemsSource = items });
            Touch.Pick(list, 0);
            // Each choice holds row 0 to open the popup menu and picks the entry with that text,
            // so the menu is reopened for every step.
            Action<string> choose = text => { Touch.HoldItem(list, 0); Phone.PickMenu(text); };

            // Multiple mode is asked for first; Select all and Deselect all then act on every
            // item.
            choose("Multiple mode");
            Assert.Equal(SelectionMode.Multiple, Ui.Invoke(() => list.SelectionMode));
            choose("Select all");
            Assert.True(items.All(i => i.IsSelected));
            choose("Deselect all");
            Assert.True(items.All(i => !i.IsSelected));
        }

        [Fact]
        public void An_item_popup_button_runs_the_list_model_on_its_item()
        {
            var model = new ActionEntryModel<BaseEntry>();
            var entry = new BaseEntry { Title = "a" };
            object clicked = null;
            // ButtonClick gets the sender, the item and the items; only the item is kept.
            model.ButtonClick += (s, item, items) => clicked = item;
            // The model sits on the enclosing ListBox and the entry on the item itself, so the
            // button has to reach both.
            var popupItem = Phone.Show(() =>
            {
                var i = new wListBoxItemPopup { DataContext = entry };
                var lb = new ListBox { DataContext = model };
                lb.Items.Add(i);
                return lb;
            }).Items[0] as wListBoxItemPopup;

            // btPopup is a named part of the item, looked up on the UI thread before it is tapped.
            Touch.Tap(Ui.Invoke(() => (UIElement)popupItem.FindName("btPopup")));
            Assert.Same(entry, clicked);
            // Besides raising ButtonClick, the tap also makes the entry the model's SelectedItem.
            Assert.Same(entry, model.SelectedItem);
        }

        [Fact]
        public void The_media_control_follows_the_media_and_sets_its_volume_from_the_slider()
        {
            // One channel of 16-bit samples at 8000 Hz: 8000 zero bytes are 4000 samples, which is
            // half a second of silence.
            var wave = new dorriVan.Multimedia.WaveFile(1, 16, 8000);
            wave.SetData(new byte[8000], 1);
            var bytes = new System.IO.MemoryStream();
            wave.Write(bytes);
            bytes.Position = 0;
            var ctl = Phone.Show(() => new wmpControl());
            Func<string, object> part = n => Ui.Invoke(() => ctl.FindName(n));
            var media = (MediaElement)part("mediaElement");
            Ui.Invoke(() => media.SetSource(bytes));

            // Once the media has opened, the position slider's Maximum reaches 500, the clip's
            // length in milliseconds.
            Assert.True(Phone.Until(() => Ui.Invoke(() => ((Slider)part("sliderPosition")).Maximum) == 500));
            // Sliding the volume to 0.25 sets MediaElement.Volume at once, but the percentage
            // label follows later, so it is polled.
            Touch.Slide((Slider)part("sliderVolume"), 0.25);
            Assert.Equal(0.25, Ui.Invoke(() => media.Volume));
            Assert.True(Phone.Until(() => Ui.Invoke(() => ((TextBlock)part("txVolume")).Text) == "25 %"));
            // Nothing has played yet, so the position reads zero hours, minutes and seconds.
            Assert.Equal("00:00:00", Ui.Invoke(() => ((TextBlock)part("txPosition")).Text));
            bool ended = false;
            // The handler is added before Play, in the same UI-thread call, so the short clip
            // cannot end unseen.
            Ui.Invoke(() => { media.MediaEnded += (s, e) => ended = true; media.Play(); });
            Assert.True(Phone.Until(() => ended));
        }
    }
}
