/*
 * Provides phone controls and an audio helper that share state only through data binding and one
 * static flag. MUI_ListBox copies its selection into each BaseEntry item and swaps its
 * ScrollViewer template once loaded, while MUI_ComboBox and MUI_TextBlock only pick up styles,
 * templates and bound text. wTextBox saves the text on key-down and puts it back on key-up when a
 * regex rejects the edit. wNumTextBox and wTimeTextBox supply that regex and convert between the
 * text and a typed Value dependency property. wPopupMenu wraps a PopupMenu and forwards its result
 * to a callback. WaveFile reads and writes a header, fmt chunk and data chunk in that order, and
 * mixes 8-bit samples into the data.
 */
namespace dorriVan
{
    using ICSharpCode.SharpZipLib.Core;
    using ICSharpCode.SharpZipLib.Zip;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Xml.Serialization;

    public class MUI_ComboBox : ComboBox
    {
        static MUI_ComboBox()
        {
        }

        public MUI_ComboBox()
        {
            // Pointing DefaultStyleKey at this type makes the theme use a style keyed by
            // MUI_ComboBox instead of the plain ComboBox style.
            base.DefaultStyleKey = typeof(MUI_ComboBox);
        }
    }
}

namespace dorriVan
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class MUI_ListBox : ListBox
    {
        static MUI_ListBox()
        {
        }

        public MUI_ListBox()
        {
            base.DefaultStyleKey = typeof(MUI_ListBox);
            base.Loaded += new RoutedEventHandler(MUI_ListBox_Loaded);
            // Items must be BaseEntry instances, because the handler casts every added and removed
            // item to that type.
            base.SelectionChanged += new SelectionChangedEventHandler(MUI_ListBox_SelectionChanged);
            base.Hold += new System.EventHandler<GestureEventArgs>(MUI_ListBox_Hold);
        }

        /// <summary>
        /// Copies the ListBox selection into the items' own IsSelected flags, so view models can
        /// read the selection without asking the control. Any item that is not a BaseEntry throws
        /// InvalidCastException in the foreach cast.
        /// </summary>
        private void MUI_ListBox_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            foreach (BaseEntry entry in e.AddedItems)
            {
                entry.IsSelected = true;
            }
            foreach (BaseEntry entry in e.RemovedItems)
            {
                entry.IsSelected = false;
            }
        }

        private void MUI_ListBox_Hold( object sender, GestureEventArgs e )
        {
            IActionPopupModel dataContext;
            if (base.SelectedIndex == -1)
            {
                dataContext = (IActionPopupModel) base.DataContext;
                if (dataContext != null)
                {
                    dataContext.ShowPopup(base.SelectedItems);
                }
            }
            else
            {
                List<PopupMenuItem> items = new List<PopupMenuItem>();
                string text = (base.SelectionMode == SelectionMode.Multiple) ? "Single mode" : "Multiple mode";
                items.Add(new PopupMenuItem { 
                    Action = enListBoxSelection.ChangeSelectionMode,
                    Text = text
                });
                items.Add(new PopupMenuItem { 
                    Action = enListBoxSelection.SelectAll,
                    Text = "Select all"
                });
                items.Add(new PopupMenuItem { 
                    Action = enListBoxSelection.DeselectAll,
                    Text = "Deselect all"
                });
                wPopupMenu.Show(items , delegate ( PopUpEventArgs<string , PopupMenuItem> ea )
                {
                    if (ea.PopUpResult != null)
                    {
                        if (((enListBoxSelection) ea.PopUpResult.Action) == enListBoxSelection.ChangeSelectionMode)
                        {
                            if (base.SelectionMode == SelectionMode.Multiple)
                            {
                                base.SelectionMode = SelectionMode.Single;
                            }
                            else
                            {
                                base.SelectionMode = SelectionMode.Multiple;
                            }
                        }
                        if (((enListBoxSelection) ea.PopUpResult.Action) == enListBoxSelection.SelectAll)
                        {
                            this.SelectItems(true);
                        }
                        if (((enListBoxSelection) ea.PopUpResult.Action) == enListBoxSelection.DeselectAll)
                        {
                            this.SelectItems(false);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Selects or clears every item by setting IsSelected on its generated ListBoxItem
        /// container rather than on the data item. Setting it on the container raises
        /// SelectionChanged, which then updates the BaseEntry flags as well.
        /// </summary>
        private void SelectItems( bool selected )
        {
            foreach ( object dataItem in base.Items )
            {
                ListBoxItem item = (ListBoxItem) base.ItemContainerGenerator.ContainerFromItem(dataItem);
                item.IsSelected = selected;
            }
        }

        /// <summary>
        /// Runs on Loaded because the inner ScrollViewer exists only after the template has been
        /// applied. The template is swapped only when both the "MUI_ScrollViewer" resource and the
        /// ScrollViewer are found. Otherwise the default look stays.
        /// </summary>
        private void MUI_ListBox_Loaded( object sender, RoutedEventArgs e )
        {
            ControlTemplate template = (ControlTemplate) FrameworkElementExtensions.TryFindResource(this, "MUI_ScrollViewer");
            ScrollViewer viewer = ControlFinder.FindVisualChild<ScrollViewer>(this);
            if ((template != null) && (viewer != null))
            {
                viewer.Template = template;
            }
        }
    }
}

namespace dorriVan
{
    using System;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    public class wTextBox : TextBox
    {
        /// <summary>
        /// Holds the text as it was before the current key was handled, so OnKeyUp can restore it.
        /// </summary>
        protected string pText;
        /// <summary>
        /// Caret position recorded after the base key-down handling. wTimeTextBox uses it as the
        /// index of the character being overwritten.
        /// </summary>
        protected int pSel;

        public wTextBox()
        {
            // An empty pattern matches any string, so a plain wTextBox accepts every edit until a
            // subclass supplies a mask.
            this.RegexMask = "";
            this.SelectAllOnGotFocus = true;
            base.TextChanged += new TextChangedEventHandler(this.wTextBox_TextChanged);
        }

        /// <summary>
        /// Pushes Text to its binding source on every change, so bound data follows each keystroke
        /// rather than waiting for focus to leave. Any exception raised while updating the source
        /// is swallowed.
        /// </summary>
        private void wTextBox_TextChanged( object sender , TextChangedEventArgs e )
        {
            try
            {
                BindingExpression bindingExpression = base.GetBindingExpression(TextBox.TextProperty);
                if (bindingExpression != null)
                {
                    bindingExpression.UpdateSource();
                }
            }
            catch
            {
            }
        }

        protected override void OnKeyDown( KeyEventArgs e )
        {
            this.pText = base.Text;
            base.OnKeyDown(e);
            this.pSel = base.SelectionStart;
        }

        /// <summary>
        /// Checks the edited text against RegexMask after the key has taken effect. On a mismatch
        /// the key is marked handled, the text saved at key-down is restored and the caret goes to
        /// the end. Example with the integer mask: typing 'a' after "12" gives "12a", which fails,
        /// so the text goes back to "12".
        /// </summary>
        protected override void OnKeyUp( KeyEventArgs e )
        {
            if (!Regex.IsMatch(base.Text , this.RegexMask))
            {
                e.Handled = true;
                base.Text = this.pText;
                base.SelectionStart = base.Text.Length;
            }
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Virtual so that subclasses can compute the pattern from their own settings. wNumTextBox
        /// overrides only the getter, so values written through the setter are ignored there.
        /// </summary>
        protected virtual string RegexMask { get; set; }

        protected override void OnGotFocus( RoutedEventArgs e )
        {
            base.OnGotFocus(e);
            if (this.SelectAllOnGotFocus)
            {
                base.SelectAll();
            }
        }

        public bool SelectAllOnGotFocus { get; set; }
    }

    public class wNumTextBox : wTextBox
    {
        /// <summary>
        /// Cached numeric value that the Value getter returns. OnValueChanged writes it, so it
        /// always holds the last value that went through the dependency property.
        /// </summary>
        public double val = double.NaN;
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value" , typeof(double) , typeof(wNumTextBox) , new PropertyMetadata(double.NaN , new PropertyChangedCallback(wNumTextBox.OnValueChanged)));
        /// <summary>
        /// Static, so all wNumTextBox instances share one flag. It is false only between
        /// RefreshValue(false) and the value callback that follows, and it keeps that callback from
        /// rewriting text the user is still typing.
        /// </summary>
        private static bool sfTextRefresh = true;
        public static readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces" , typeof(int) , typeof(wNumTextBox) , new PropertyMetadata(2));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue" , typeof(double) , typeof(wNumTextBox) , new PropertyMetadata(double.MaxValue));
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue" , typeof(double) , typeof(wNumTextBox) , new PropertyMetadata(double.MinValue));
        /// <summary>
        /// Accepts "", "0", "-", and digits or a minus sign followed by more digits, such as "-12"
        /// or "45". It rejects a leading zero such as "012". The empty and lone "-" forms let the
        /// user clear the box or start a negative number.
        /// </summary>
        private string strValidIntegerPattern = "^((([-]|[1-9])[0-9]*)|[0]|)$";

        public wNumTextBox()
        {
            base.InputScope = new InputScope();
            base.InputScope.Names.Add( new InputScopeName { NameValue = InputScopeNameValue.Number } );
            this.Type = wNumTextBoxEnum.Double;
            base.LostFocus += new RoutedEventHandler(this.wNumTextBox_LostFocus);
            base.TextChanged += new TextChangedEventHandler(this.wNumTextBox_TextChanged);
            // Setting Value last runs OnValueChanged after Type is set, so the box starts as
            // "0.00" with the default of two decimal places.
            this.Value = 0.0;
        }

        /// <summary>
        /// When focus leaves, the value is re-read with refreshText true, so the value callback may
        /// rewrite the text in its formatted form.
        /// </summary>
        private void wNumTextBox_LostFocus( object sender, RoutedEventArgs e )
        {
            try
            {
                this.RefreshValue(true);
            }
            catch ( Exception exception )
            {
                wLogger.I.Exception = exception;
            }
        }

        /// <summary>
        /// Parses the current text by Type and stores it through Value. Integer text is parsed with
        /// Convert.ToInt32 and widened to double. Text that is not a full number, such as "" or
        /// "-", makes Convert throw before Value is set, so the previous number stays.
        /// </summary>
        private void RefreshValue( bool refreshText)
        {
            sfTextRefresh = refreshText;
            if (this.Type == wNumTextBoxEnum.Double)
            {
                this.Value = Convert.ToDouble(base.Text);
            }
            if (this.Type == wNumTextBoxEnum.Integer)
            {
                this.Value = Convert.ToInt32(base.Text);
            }
        }

        /// <summary>
        /// Each edit first updates Value without touching the text, then pushes Value to its
        /// binding source. The push happens even when parsing failed, so the source gets the last
        /// good number.
        /// </summary>
        private void wNumTextBox_TextChanged( object sender , TextChangedEventArgs e )
        {
            try
            {
                this.RefreshValue(false);
            }
            catch ( Exception exception )
            {
                wLogger.I.Exception = exception;
            }
            sfTextRefresh = true;
            BindingExpression bindingExpression = base.GetBindingExpression(ValueProperty);
            if (bindingExpression != null)
            {
                bindingExpression.UpdateSource();
            }
        }

        /// <summary>
        /// The getter returns the cached val instead of calling GetValue. The setter goes through
        /// SetValue so that bindings and OnValueChanged run.
        /// </summary>
        public double Value
        {
            get
            {
                try
                {
                    return this.val;
                }
                catch ( Exception exception )
                {
                    wLogger.I.Exception = exception;
                    return double.NaN;
                }
            }
            set
            {
                base.SetValue(ValueProperty , value);
            }
        }

        /// <summary>
        /// Stores the new number in val and, unless a text change is in progress, rewrites the
        /// text. Integer values use plain ToString. Double values use a "0." format followed by
        /// DecimalPlaces zeros. For example, DecimalPlaces 2 and 3.14159 give "{0:0.00}" and the
        /// text "3.14". A negative DecimalPlaces is treated by its absolute value. The shared flag
        /// is reset to true afterwards, so only one callback skips the rewrite.
        /// </summary>
        private static void OnValueChanged( DependencyObject obj , DependencyPropertyChangedEventArgs args )
        {
            if (args.OldValue != args.NewValue)
            {
                wNumTextBox textBox = obj as wNumTextBox;
                textBox.val = (double) args.NewValue;
                if (sfTextRefresh)
                {
                    switch (textBox.Type)
                    {
                        case wNumTextBoxEnum.Integer:
                            textBox.Text = textBox.val.ToString();
                            return;

                        case wNumTextBoxEnum.Double:
                        {
                            string zeros = "";
                            for (int i = 0; i < Math.Abs(textBox.DecimalPlaces); i++)
                            {
                                zeros = zeros + '0';
                            }
                            textBox.Text = string.Format("{0:0." + zeros + "}" , textBox.val);
                            break;
                        }
                    }
                }
                sfTextRefresh = true;
            }
        }

        public int DecimalPlaces
        {
            get
            {
                return (int) base.GetValue(DecimalPlacesProperty);
            }
            set
            {
                base.SetValue(DecimalPlacesProperty , value);
            }
        }

        public double MaxValue
        {
            get
            {
                return (double) base.GetValue(MaxValueProperty);
            }
            set
            {
                base.SetValue(MaxValueProperty , value);
            }
        }

        public double MinValue
        {
            get
            {
                return (double) base.GetValue(MinValueProperty);
            }
            set
            {
                base.SetValue(MinValueProperty , value);
            }
        }

        public wNumTextBoxEnum Type { get; set; }

        /// <summary>
        /// Built from the current culture's decimal separator. With "." the pattern starts with a
        /// minus sign, a separator, or a digit, continues with digits, and requires one separator
        /// followed by up to three digits. So "12.5", "-." and "3." match, but "1.2345" does not.
        /// </summary>
        private string DoubleMask
        {
            get
            {
                string numberDecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                return (string.Format(@"^([-]|[{0}]|[-{0}]|[0-9])[0-9]*[{0}]" , numberDecimalSeparator) + @"\d{0,3}$");
            }
        }

        /// <summary>
        /// Double mode accepts anything the integer pattern or the decimal pattern accepts, so
        /// whole numbers typed without a separator are still valid. Any other Type returns "",
        /// which accepts every edit.
        /// </summary>
        protected override string RegexMask
        {
            get
            {
                wNumTextBoxEnum type = this.Type;
                if (type == wNumTextBoxEnum.Integer)
                {
                    return this.strValidIntegerPattern;
                }
                if (type != wNumTextBoxEnum.Double)
                {
                    return "";
                }
                return ("(" + this.strValidIntegerPattern + ")|(" + this.DoubleMask + ")");
            }
        }
    }

    public class wTimeTextBox : wTextBox
    {
        /// <summary>
        /// Static custom format shared by every time box. Both parsing and display use it, so text
        /// and Value stay in the same two-field shape.
        /// </summary>
        public static string tsMask = "HH:mm";
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value" , typeof(TimeSpan) , typeof(wTimeTextBox) , new PropertyMetadata(new PropertyChangedCallback(wTimeTextBox.OnValueChanged)));

        public wTimeTextBox()
        {
            base.InputScope = new InputScope();
            base.InputScope.Names.Add( new InputScopeName { NameValue = InputScopeNameValue.TimeHour } );
            // The pattern has no anchors, so Regex.IsMatch succeeds when any part of the text
            // looks like a 24-hour time between "00:00" and "23:59".
            base.RegexMask = @"(([0-1][0-9])|([2][0-3])):([0-5][0-9])";
            // Setting Value sets the starting text, which is "01:00".
            this.Value = new TimeSpan(1 , 0 , 0);
        }

        /// <summary>
        /// Edits work as overwrite: the text saved at key-down is copied and the character at the
        /// old caret position is replaced, so the length stays fixed. Example: with "12:30" and the
        /// caret at 0, typing '0' gives "012:30", and time becomes "02:30". That matches, so the
        /// text becomes "02:30" and the caret moves to 1. A candidate that fails restores the saved
        /// text. This override runs before wTextBox.OnKeyUp, which checks the final text against
        /// the same mask again. The time of the final text then goes to the Value property, so its
        /// binding source follows the edit.
        /// </summary>
        protected override void OnKeyUp( KeyEventArgs e )
        {
            StringBuilder time = new StringBuilder(this.pText);
            if (this.pSel < (base.Text.Length - 1))
            {
                time[this.pSel] = (e.Key != Key.Back) ? base.Text[this.pSel] : this.pText[this.pSel];
            }
            else if (this.pSel < this.pText.Length)
            {
                time[this.pSel] = (e.Key != Key.Back) ? this.pText[this.pSel] : this.pText[this.pSel];
            }
            if (!Regex.IsMatch(time.ToString() , base.RegexMask))
            {
                e.Handled = true;
                base.Text = this.pText;
                if (time[this.pSel] != '.')
                {
                    this.pSel--;
                }
            }
            else
            {
                base.Text = time.ToString();
            }
            if (e.Key == Key.Back)
            {
                base.SelectionStart = (this.pSel < 0) ? 0 : this.pSel;
            }
            else
            {
                base.SelectionStart = (this.pSel < (base.Text.Length - 1)) ? (this.pSel + 1) : base.Text.Length;
            }
            base.OnKeyUp(e);
            try
            {
                base.SetValue(ValueProperty , this.Value);
            }
            catch ( Exception exception )
            {
                wLogger.I.Exception = exception;
            }
        }

        /// <summary>
        /// The text is the source of the value. "07:45" parses to a DateTime on some day, and
        /// subtracting its Date leaves 7 hours 45 minutes. Text that does not fit tsMask makes
        /// ParseExact throw FormatException.
        /// </summary>
        public TimeSpan Value
        {
            get
            {
                DateTime time = DateTime.ParseExact(base.Text , tsMask , CultureInfo.InvariantCulture);
                return time - time.Date;
            }
            set
            {
                base.SetValue(ValueProperty , value);
            }
        }

        /// <summary>
        /// Converts the TimeSpan to a DateTime counted from year one and formats only hours and
        /// minutes. So 1 hour gives "01:00", and 25 hours also gives "01:00" because the day part
        /// is dropped.
        /// </summary>
        private static void OnValueChanged( DependencyObject obj , DependencyPropertyChangedEventArgs args )
        {
            if (args.OldValue != args.NewValue)
            {
                (obj as wTimeTextBox).Text = new DateTime(((TimeSpan) args.NewValue).Ticks).ToString(tsMask , CultureInfo.InvariantCulture);
            }
        }
    }

}

namespace dorriVan
{
    using System;

    /// <summary>
    /// Generic completion payload: PopUpResult carries the chosen item, Result a value of type T,
    /// and Error an exception.
    /// </summary>
    public class PopUpEventArgs<T, TPopUpResult> : EventArgs
    {
        public TPopUpResult PopUpResult { get; set; }

        public Exception Error { get; set; }

        public T Result { get; set; }
    }
}

namespace dorriVan
{
    using System;

    public class PopupMenuItem
    {
        /// <summary>
        /// Typed as the base Enum, so each menu can use its own enum, and the handler casts back to
        /// the concrete type.
        /// </summary>
        public Enum Action { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// Returning Text lets list controls that show items through ToString display the label.
        /// </summary>
        public override string ToString()
        {
            return this.Text;
        }
    }
}

namespace dorriVan
{
    using System;
    using System.Collections.Generic;
    using dorriVan;
    using dradaRex;

    public class wPopupMenu
    {
        /// <summary>
        /// Subscribes to Completed before calling Show, so the result cannot be raised before the
        /// handler is in place. A null callback is allowed, and the result is then dropped.
        /// </summary>
        public static void Show( List<PopupMenuItem> items , PopupCompletedHandler completed )
        {
            PopupMenu menu = new PopupMenu(items);
            menu.Completed += delegate ( object s , PopUpEventArgs<string , PopupMenuItem> ea )
            {
                if (completed != null)
                {
                    completed(ea);
                }
            };
            menu.Show();
        }
    }
}

namespace dorriVan
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    public partial class MUI_TextBlock : UserControl
    {
        /// <summary>
        /// Mirrors the Text dependency property. Its equality check in the setter stops the setter
        /// and OnTextChanged from calling each other forever.
        /// </summary>
        private string text;
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text" , typeof(string) , typeof(MUI_TextBlock) , new PropertyMetadata(new PropertyChangedCallback(MUI_TextBlock.OnTextChanged)));
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment" , typeof(TextAlignment) , typeof(MUI_TextBlock) , new PropertyMetadata(new PropertyChangedCallback(MUI_TextBlock.OnTextAlignmentChanged)));

        public MUI_TextBlock()
        {
            // InitializeComponent has to run first, because it assigns scrollViewer and txMain
            // from the XAML. The shared "MUI_ScrollViewer" template replaces the default one only
            // when the resource is found.
            this.InitializeComponent();
            ControlTemplate template = (ControlTemplate) FrameworkElementExtensions.TryFindResource(this, "MUI_ScrollViewer");
            if (template != null)
            {
                this.scrollViewer.Template = template;
            }
        }

        private static void OnTextAlignmentChanged( DependencyObject obj , DependencyPropertyChangedEventArgs args )
        {
            (obj as MUI_TextBlock).txMain.TextAlignment = (TextAlignment) args.NewValue;
        }

        /// <summary>
        /// A binding or style that sets the dependency property lands here and goes through the
        /// Text setter. The setter updates the field, and the equal value it passes back to
        /// SetValue ends the cycle.
        /// </summary>
        private static void OnTextChanged( DependencyObject obj , DependencyPropertyChangedEventArgs args )
        {
            (obj as MUI_TextBlock).Text = args.NewValue as string;
        }

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                if (this.text != value)
                {
                    this.text = value;
                    base.SetValue(TextProperty, value);
                }
            }
        }

        /// <summary>
        /// The getter reads the inner TextBlock directly. The setter only sets the dependency
        /// property, whose callback then copies the value to txMain.
        /// </summary>
        public TextAlignment TextAlignment
        {
            get
            {
                return this.txMain.TextAlignment;
            }
            set
            {
                if (this.txMain.TextAlignment != value)
                {
                    base.SetValue(TextAlignmentProperty, value);
                }
            }
        }
    }
}

namespace dorriVan.Multimedia
{
    using System;
    using System.IO;

    public class WaveFile
    {
        /// <summary>
        /// The three RIFF parts are kept separately and always read and written in the order
        /// header, fmt, data.
        /// </summary>
        private WaveHeader header;
        private WavefmtSubChunk fmt;
        private WavedataSubChunk dsc;

        public WaveFile()
        {
            this.fmt = new WavefmtSubChunk();
            this.header = new WaveHeader();
            this.dsc = new WavedataSubChunk();
        }

        public WaveFile( string fileName)
            : this()
        {
            this.Read(fileName);
        }

        public WaveFile( Stream stream )
            : this()
        {
            this.Read(stream);
        }

        /// <summary>
        /// Only the format is set here; the data chunk stays empty until SetData replaces it.
        /// </summary>
        public WaveFile( int channels , int bitsPerSample , int sampleRate )
            : this()
        {
            this.fmt = new WavefmtSubChunk(channels , bitsPerSample , sampleRate);
        }

        public void SetData( byte[] SoundData , int numSamples )
        {
            this.dsc = new WavedataSubChunk(SoundData);
        }

        /// <summary>
        /// Copies the stream's contents into a new data chunk, starting from the beginning of the
        /// buffer no matter where the stream's position is.
        /// </summary>
        public void SetData( MemoryStream stream )
        {
            this.SetData(stream.ToArray(), 1);
        }

        public void MixData( MemoryStream stream , int offSet = 0 )
        {
            this.MixData(stream.ToArray() , offSet);
        }

        /// <summary>
        /// Mixes byte by byte, treating each byte as an unsigned 8-bit sample centred on 0x80.
        /// offSet is a byte index into the data, and mixing stops at the end of the existing data.
        /// Bytes beyond that are ignored. Example: 0x40 (-64) plus 0x60 (-32) gives -96, stored as
        /// 0x20. 0xC0 plus 0xE0 gives 160, which is clamped to 127 and stored as 0xFF.
        /// </summary>
        public void MixData( byte[] mixData , int offSet = 0 )
        {
            for (int i = 0; i < mixData.Length; i++)
            {
                int position = offSet + i;
                if (position >= this.dsc.SoundData.Length)
                {
                    break;
                }
                this.dsc.SoundData.Position = position;
                int current = this.dsc.SoundData.ReadByte() - 0x80;
                int added = mixData[i] - 0x80;
                int mixed = current + added;
                if (mixed > 0x7f)
                {
                    mixed = 0x7f;
                }
                if (mixed < -127)
                {
                    mixed = -127;
                }
                // After clamping, the sum is between -127 and 127, so shifting it back gives 1 to
                // 255, and Convert.ToByte cannot overflow.
                mixed += 0x80;
                this.dsc.SoundData.Position = position;
                this.dsc.SoundData.WriteByte(Convert.ToByte(mixed));
            }
        }

        public void Read( string file )
        {
            using ( FileStream stream = new FileStream(file , FileMode.Open , FileAccess.Read) )
            {
                this.Read(stream);
            }
        }

        /// <summary>
        /// The parts are read in file order, so each reader starts where the previous one stopped.
        /// The stream is closed afterwards, including streams passed in by the caller.
        /// </summary>
        public void Read( Stream s )
        {
            this.header.ReadHeader(s);
            this.fmt.Readfmt(s);
            this.dsc.ReadData(s);
            s.Close();
        }

        public void Write( string file )
        {
            using ( FileStream stream = File.Create(file) )
            {
                this.Write(stream);
                stream.Flush();
                stream.Close();
            }
        }

        /// <summary>
        /// Chunk sizes are recomputed from the current fmt and data before the header is written,
        /// so data replaced by SetData is reflected in the header. The stream is left open.
        /// </summary>
        public void Write( Stream fs )
        {
            this.header.SetChunkSize(this.fmt.Size , this.dsc.Size);
            this.header.WriteHeader(fs);
            this.fmt.Writefmt(fs);
            this.dsc.WriteData(fs);
        }

        public int NumChannels
        {
            get
            {
                return this.fmt.NumChannels;
            }
        }

        public int BitsPerSample
        {
            get
            {
                return this.fmt.BitsPerSample;
            }
        }

        /// <summary>
        /// Returns the data chunk's own SoundData stream. After MixData its Position is just past
        /// the last byte written.
        /// </summary>
        public MemoryStream Stream
        {
            get
            {
                return this.dsc.SoundData;
            }
        }
    }
}
