/*
 * Extends the XML-backed popup model with a Clone, Edit and Remove menu, and answers any chosen
 * action by navigating to a detail page that receives the action as its mode query value.
 */
using System;
using System.Collections;

namespace dorriVan.Models
{
    public class MasterDetailModel<T>: ActionPopupStorage<T>, IMasterDetailModel
        where T: class, new()
    {
        public MasterDetailModel(String modelName, String detailPageName)
            : base(modelName)
        {
            detailPage = detailPageName;
        }
        
        private String detailPage;
        protected override Boolean InitPopupMenu(IList items, Boolean needSelected = true)
        {
            // Entries are added only after the base has cleared the menu.
            if (base.InitPopupMenu(items, needSelected))
            {
                PopupMenuItems.Add(new PopupMenuItem { Text = "Clone", Action = enDetailDialog.Clone });
                PopupMenuItems.Add(new PopupMenuItem { Text = "Edit", Action = enDetailDialog.Edit });
                PopupMenuItems.Add(new PopupMenuItem { Text = "Remove", Action = enDetailDialog.Remove });
                return true;
            }
            return false;
        }
        protected override Boolean PerformAction(Enum enAction, T selectedItem, System.Collections.IList items)
        {
            try
            {
                base.PerformAction(enAction, selectedItem, items);
                // The cast throws for an action of another enum type; that is caught below,
                // reported, and returns false.
                ShowDialog((enDetailDialog)enAction);
                return true;
            }
            catch (Exception ex)
            {
                wLogger.Notify(ex.Message, false);
                return false;
            }
        }

        public virtual void ShowDialog(enDetailDialog mode)
        {
            if (!String.IsNullOrEmpty(detailPage)){
                // Edit, for example, navigates to the detail page with "mode=Edit"; an empty page
                // name skips navigation.
                wNavHelper.Navigate(detailPage, "mode=" + mode.ToString() );
            };
        }
    }
}
