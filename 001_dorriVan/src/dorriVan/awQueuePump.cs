/*
 * Runs a queue of IActionWorker objects one after another. Start dequeues a worker, subscribes to
 * its ActionCompleted so that finishing re-enters DoWork, and runs its DefaultAction. Each step
 * first checks how the previous worker ended. When the queue is empty, or the previous worker
 * ended in Canceling or Error, AsyncCompleted is raised with the ActionEntry given at
 * construction. Cancel reaches only the worker that is currently running.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace dorriVan
{
    public class awQueuePump
    {
        // Fields

        private ActionEntry aEntry;
        private Queue<IActionWorker> queueWorkers;
        private AsyncCompletedHandler asyncCompleted;
        private IActionWorker currentWorker;

        // Methods

        public awQueuePump(ActionEntry actionEntry, Queue<IActionWorker> actions)
        {
            this.aEntry = actionEntry;
            // The caller's queue object itself is kept and drained.
            this.queueWorkers = actions;
        }

        private void DoWork()
        {
            enActionState cwState;

            // With a null queue nothing runs and AsyncCompleted is never raised.
            if (this.queueWorkers != null)
            {
                if (this.currentWorker == null)
                    cwState = enActionState.Ready;
                else
                    cwState = this.currentWorker.State;

                // The next worker is dequeued before the state check. After a cancel or error it
                // is removed from the queue without being started, and any later workers stay
                // queued.
                this.currentWorker = (this.queueWorkers.Count > 0) ? this.queueWorkers.Dequeue() : null;
                if ((this.currentWorker != null) && (cwState != enActionState.Canceling) && (cwState != enActionState.Error))
                {
                    // Chaining depends on each worker raising ActionCompleted when it finishes; a
                    // worker that never raises it stalls the pump.
                    this.currentWorker.ActionCompleted += delegate(IActionWorker aWorker, ActionEntry aEntry)
                    {
                        this.DoWork();
                    };
                    Start(this.currentWorker, this.currentWorker.DefaultAction);
                }
                else
                {
                    this.OnAsyncCompleted();
                }

            }
        }

        protected virtual void OnAsyncCompleted()
        {
            AsyncCompletedHandler handler = this.asyncCompleted;
            if (handler != null)
            {
                handler(this, this.aEntry);
            }
        }

        /// <summary>
        /// Starts a single worker directly, without hooking its completion into the queue.
        /// </summary>
        public void Start(IActionWorker actionWorker, Enum actionType)
        {
            actionWorker.RunAsync(actionType);
        }

        public void Start()
        {
            DoWork();
        }

        /// <summary>
        /// Returns true whether or not a worker was running. The pump stops only if the cancelled
        /// worker reports Canceling or Error when it raises ActionCompleted.
        /// </summary>
        public bool Cancel()
        {
            if (currentWorker != null)
                currentWorker.Cancel();

            return true;
        }

        // Events

        public event AsyncCompletedHandler AsyncCompleted
        {
            // Lock-free add: Combine builds a new delegate, and CompareExchange installs it only
            // if the field still holds the value that was read. Otherwise the loop retries with
            // the newer value, so handlers added at the same time are not lost.
            add
            {
                AsyncCompletedHandler firstValue;
                AsyncCompletedHandler secondValue = this.asyncCompleted;
                do
                {
                    firstValue = secondValue;
                    AsyncCompletedHandler handler2 = (AsyncCompletedHandler)Delegate.Combine(firstValue, value);
                    secondValue = Interlocked.CompareExchange<AsyncCompletedHandler>(ref this.asyncCompleted, handler2, firstValue);
                }
                while (secondValue != firstValue);
            }
            // Same retry loop as add, using Delegate.Remove.
            remove
            {
                AsyncCompletedHandler firstValue;
                AsyncCompletedHandler secondValue = this.asyncCompleted;
                do
                {
                    firstValue = secondValue;
                    AsyncCompletedHandler handler2 = (AsyncCompletedHandler)Delegate.Remove(firstValue, value);
                    secondValue = Interlocked.CompareExchange<AsyncCompletedHandler>(ref this.asyncCompleted, handler2, firstValue);
                }
                while (secondValue != firstValue);
            }
        }
    }
}
