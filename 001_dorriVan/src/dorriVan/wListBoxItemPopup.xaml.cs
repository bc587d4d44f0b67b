/*
 * Code-behind for a list item. The item's image is shown only once it loads and is hidden if
 * loading fails. Tapping the popup button hands this item's BaseEntry and the owning ListBox's
 * selected items to the list's DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace dorriVan
{
    public partial class wListBoxItemPopup : ListBoxItem
    {
        public wListBoxItemPopup()
        {
            InitializeComponent();
        }

        private void myImage_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            myImage.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void myImage_ImageOpened(object sender, RoutedEventArgs e)
        {
            myImage.Visibility = System.Windows.Visibility.Visible;
        }

        private void btPopup_Tap_1(object sender, GestureEventArgs e)
        {
            var lb = ControlFinder.FindParent<ListBox>(this);
            if (lb != null)
            {
                // The cast throws if the list's DataContext does not implement IActionExecute.
                var current = (IActionExecute)lb.DataContext;
                var be = this.DataContext as BaseEntry;
                if (be != null)
                {
                    current.ActionExecute(this, be, lb.SelectedItems);
                }
            }
            // The tap is marked handled even when no list or entry is found, so it is not routed
            // further up.
            e.Handled = true;
        }
    }
}
