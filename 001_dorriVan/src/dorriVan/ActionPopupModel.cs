/*
 * Adds a popup action menu to an item list model. A button click on an item selects it and opens
 * the menu; the chosen action then runs in the background against the selected item and a list of
 * items, and ActionCompleted reports the result. Subclasses fill the menu by overriding
 * InitPopupMenu after the base call clears it, and do the actual work by overriding PerformAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace dorriVan
{
    public class ActionPopupModel<T> : ActionEntryModel<T>, IActionPopupModel
        where T : class, new()
    {
        public ActionPopupModel()
            : this("{default}")
        { }

        public ActionPopupModel(String modelName)
            : this(modelName, ActionWorkers.I)
        { }

        public ActionPopupModel(String modelName, ActionWorkers acWorker)
            : base(acWorker, modelName)
        {
            PopupMenuItems = new List<PopupMenuItem>();
            ButtonClick += new ActionEntryEventHandler<T>(ActionPopupModel_ButtonClick);
        }

        private void ActionPopupModel_ButtonClick(object sender, T selectedItem, IList items)
        {
            SelectedItem = selectedItem;
            ShowPopup(items);
        }

        /// <summary>
        /// An empty item list is replaced by a one-item list holding SelectedItem, so a click on a
        /// single item acts on that item alone, while a null list is passed on as null.
        /// ActionCompleted still receives the original items and the result, which stays false if
        /// the action threw.
        /// </summary>
        private void PerformAction(Enum enAction, IList items)
        {
            Boolean res = false;
            Helper.BeginBackground(() =>
            {
                try
                {
                    IList actionItems = items;
                    if (items != null && items.Count == 0)
                    {
                        actionItems = new List<T>();
                        actionItems.Add(SelectedItem);
                    }
                    res = PerformAction(enAction, SelectedItem, actionItems);
                }
                catch (Exception ex) { wLogger.I.Exception = ex; }
            },
            () => OnActionCompleted(enAction, SelectedItem, items, res));
        }

        protected virtual Boolean InitPopupMenu(IList items, Boolean needSelected = true)
        {
            // Returns false, leaving the menu unchanged, only when a selection is required, none
            // exists and the list is empty. Otherwise it clears the menu for the override to fill.
            if (items == null || !needSelected || SelectedItem != null || items.Count > 0)
            {
                PopupMenuItems.Clear();
                return true;
            }
            return false;
        }

        protected virtual Boolean PerformAction(Enum enAction, T selectedItem, IList items)
        {
            wLogger.Notify(enAction.ToString(), false);
            return true;
        }

        protected virtual void OnActionCompleted(Enum enAction, T selectedItem, IList items, Boolean success)
        {
            ActionPopupCompletedEventHandler<T> handler = ActionCompleted;
            if (handler != null) handler(enAction, selectedItem, items, success);
        }

        public List<PopupMenuItem> PopupMenuItems { get; private set; }

        public event ActionPopupCompletedEventHandler<T> ActionCompleted;

        public void ShowPopup(IList items = null)
        {
            // Without an explicit list, the entries marked IsSelected are used.
            if (items == null) items = GetSelectedItems();
            // A menu that can't be made, or an empty one, shows nothing, so no action runs.
            if (InitPopupMenu(items, true) && PopupMenuItems.Count > 0)
            {
                wPopupMenu.Show(PopupMenuItems, new PopupCompletedHandler(ea =>
                {
                    // A null result means the popup closed without a choice.
                    if (ea.PopUpResult != null) PerformAction(ea.PopUpResult.Action, items);
                }));
            }
        }

        private IList GetSelectedItems()
        {
            List<IBaseEntry> selected = new List<IBaseEntry>();
            foreach (T item in items)
            {
                IBaseEntry entry = (IBaseEntry)item;
                if (entry.IsSelected) selected.Add(entry);
            }
            return selected;
        }
    }
}
