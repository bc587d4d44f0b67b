/*
 * Shows a list page bound to a caller's model and lets the user pick an item, add one or edit one.
 * Show navigates to the page and then configures whatever page the frame now displays. Select and
 * Add work through IBaseEntryModel and IMasterDetailModel on the DataContext. A picked item is
 * pushed into the model before Selected fires and the page goes back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Threading;

namespace dorriVan
{
    public partial class pgItemsDialog : wPage
    {
        public static void Show(object dataContext,string title, EventHandler<EventArgs> selectedEvent=null)
        {
            // The callback takes the frame's current content as the page, so the title,
            // DataContext and Selected handler are attached to that page instance.
            wNavHelper.Navigate("dradaRex;component/Pages/pgItemsDialog", "", () => {
                pgItemsDialog page = ((PhoneApplicationFrame)Application.Current.RootVisual).Content as pgItemsDialog;
                page.Title=title;
                page.DataContext = dataContext;
                if (selectedEvent != null) {
                    page.Selected += selectedEvent;
                }
            });
        }

        public pgItemsDialog()
        {
            InitializeComponent();

            // Each call passes a button name ("select" or "add") and the localized text to show on
            // it.
            SetAppBarIconButton("select",Localization.wAppResources.Select);
            SetAppBarIconButton("add", Localization.wAppResources.Add);
        }

        #region Events

        private void btAdd_Click(object sender, EventArgs e)
        {
            var Model = (Models.IMasterDetailModel)DataContext;
            // The Insert dialog is opened first, and only then is AddClick raised.
            Model.ShowDialog(enDetailDialog.Insert);
            if (AddClick != null) {
                AddClick(this,e);
            }
        }

        private void lstItems_DoubleTap(object sender, GestureEventArgs e)
        {
            // The tapped item is selected in the model before ShowDialog runs, so the Edit dialog
            // opens on that item.
            var Model = (Models.IMasterDetailModel)DataContext;
            ((IBaseEntryModel)DataContext).Select(lstItems.SelectedItem);
            Model.ShowDialog(enDetailDialog.Edit);            
        }

        public event EventHandler<EventArgs> AddClick;
        public event EventHandler<EventArgs> Selected;

        #endregion

        private void btSelect_Click(object sender, EventArgs e)
        {
            // If any step throws, the exception is logged, Selected may not fire and the page does
            // not go back.
            try {
                var Model = DataContext as IBaseEntryModel;
                Model.Select(lstItems.SelectedItem);
                if (Selected != null) {
                    Selected(this, e);
                }
                // Selected handlers run before the page navigates back, while this page is still
                // current.
                wNavHelper.NavigateBack();
            }
            catch (Exception ex) {
                wLogger.I.Exception = ex;
            }
        }
    }
}
