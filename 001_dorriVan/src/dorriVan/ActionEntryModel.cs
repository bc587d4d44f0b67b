/*
 * Model for one list of action entries. ActionExecute makes the clicked entry the selected item
 * and then raises ButtonClick, so handlers can read the selection. Cancel stops an entry's workers
 * through the injected ActionWorkers and resets the entry to Ready. Write is empty, so this model
 * writes nothing itself.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace dorriVan
{
    public class ActionEntryModel<T> : BaseEntryModel<T>, IActionExecute where T : class, new()
    {
        public ActionEntryModel(ActionWorkers actionWorkers = null, string modelName = "{default}")
            : base(modelName)
        {
            ActionWorkers = actionWorkers;
        }

        public ActionWorkers ActionWorkers { get; private set; }

        public void ActionExecute(object sender, object aEntry, IList items)
        {

            // With no subscriber, nothing happens and the selection stays unchanged. aEntry must
            // be a T, or the cast throws.
            if (ButtonClick != null)
            {
                SelectedItem = (T)aEntry;
                ButtonClick(this, SelectedItem, items);
            }
        }

        public event ActionEntryEventHandler<T> ButtonClick;

        public void Cancel(ActionEntry appEntry)
        {

            try
            {
                // A null entry is ignored. ActionWorkers defaults to null in the constructor, and
                // any exception in this method is only logged.
                if (appEntry == null) return;
                ActionWorkers.Cancel(appEntry);
                appEntry.EventArgs.StateInfo = Localization.wAppResources.Canceled;
                appEntry.ActionState = enActionState.Ready;
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;

            }
        }
        protected override void Write()
        {

        }
    }
}
