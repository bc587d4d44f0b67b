/*
 * Registry of running worker queues per ActionEntry, with a shared instance in I. Each Start
 * overload wraps one to three workers, or a given queue, in an awQueuePump. It registers the pump
 * under the entry, cancelling and replacing any pump already registered for that entry, and then
 * starts it. When the pump reports completion, the entry is removed before the caller's handler
 * runs.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace dorriVan
{
    public class ActionWorkers
    {
        /// <summary>
        /// Lookups use BaseEntry's GUID-based hash code, so an entry's GUID must not change while
        /// it is registered.
        /// </summary>
        private Dictionary<ActionEntry, awQueuePump> items;
        public static ActionWorkers I { get; private set; }

        static ActionWorkers()
        {
            I = new ActionWorkers();
        }
        public ActionWorkers()
        {
            items = new Dictionary<ActionEntry, awQueuePump>();
        }

        public Dictionary<ActionEntry, awQueuePump> Items
        {
            get
            {
                return items;
            }
        }

        public void Start(ActionEntry actionEntry, IActionWorker actionWorker, AsyncCompletedHandler asyncCompleted)
        {
            Queue<IActionWorker> quActionsw = new Queue<IActionWorker>();
            quActionsw.Enqueue(actionWorker);
            Start(actionEntry, quActionsw, asyncCompleted);
        }

        public void Start(ActionEntry actionEntry, IActionWorker actionWorker, IActionWorker actionWorker2, AsyncCompletedHandler asyncCompleted)
        {
            Queue<IActionWorker> quActionsw = new Queue<IActionWorker>();
            quActionsw.Enqueue(actionWorker);
            quActionsw.Enqueue(actionWorker2);

            Start(actionEntry, quActionsw, asyncCompleted);
        }

        public void Start(ActionEntry actionEntry, IActionWorker actionWorker, IActionWorker actionWorker2, IActionWorker actionWorker3, AsyncCompletedHandler asyncCompleted)
        {
            Queue<IActionWorker> quActionsw = new Queue<IActionWorker>();
            quActionsw.Enqueue(actionWorker);
            quActionsw.Enqueue(actionWorker2);
            quActionsw.Enqueue(actionWorker3);

            Start(actionEntry, quActionsw, asyncCompleted);
        }


        public void Start(ActionEntry actionEntry, Queue<IActionWorker> quActionsw, AsyncCompletedHandler asyncCompleted)
        {

            awQueuePump aQ = new awQueuePump(actionEntry, quActionsw);
            // Removal is keyed by the entry the pump reports and happens before the caller's
            // callback, so the callback sees the entry already unregistered.
            aQ.AsyncCompleted += (object sender, ActionEntry aEntry) =>
                {
                    items.Remove(aEntry);
                    if (asyncCompleted != null) asyncCompleted.Invoke(this, aEntry);
                };

            // Keeps at most one pump per entry. A pump already registered for the same entry is
            // cancelled, then replaced.
            if (!items.ContainsKey(actionEntry))
            {
                items.Add(actionEntry, aQ);
            }
            else
            { 
                items[actionEntry].Cancel();
                items[actionEntry] = aQ;
            }

            // The pump is registered before it starts, so a completion raised during Start can
            // still find and remove it.
            aQ.Start();

        }


        /// <summary>
        /// Entries that are not registered are ignored. Cancel leaves the entry in the dictionary;
        /// only the completion handler removes it.
        /// </summary>
        public void Cancel(ActionEntry actionEntry)
        {
            if (items.ContainsKey(actionEntry))
            {
                items[actionEntry].Cancel();
            }
        }
    }
}
