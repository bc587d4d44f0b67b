/*
 * Abstract base for one background action on an ActionEntry. RunAsync moves a Ready worker to
 * InProgress and runs the subclass's Start on a BackgroundWorker. Subclasses report back through
 * OnActionProgress, OnActionCompleted or OnActionError. These helpers update the entry's shared
 * EventArgs inside Helper.Invoke and raise the ActionProgress and ActionCompleted events. Cancel
 * marks the worker Canceling and calls the overridable Stop, and Dispose simply cancels.
 */
using System;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;

namespace dorriVan
{
    public abstract class ActionWorker<T> : IActionWorker
    {
        enActionState state;
        ActionEntry aEntry;


        public ActionWorker(ActionEntry actionEntry, Enum defaultActionType)
        {
            aEntry = actionEntry;
            DefaultAction = defaultActionType;
        }

        public virtual void Dispose()
        {
            Cancel();
        }

        /// <summary>
        /// Writes the message and percentage to the entry before raising ActionProgress, so
        /// handlers see the new values. A failure here is reported as an action error.
        /// </summary>
        protected virtual void OnActionProgress(int percentage, string message)
        {
            try
            {
                Helper.Invoke(() =>
                {
                    ActionEntry.EventArgs.StateInfo = message;
                    ActionEntry.EventArgs.Percentage = percentage;
                    if (ActionProgress != null)
                    {
                        ActionProgress(this, aEntry);
                    }

                });

            }
            catch (Exception ex)
            {
                OnActionError(ex);
            }
        }

        protected virtual void OnActionCompleted(enActionState state)
        {
            try
            {
                Helper.Invoke(() =>
                {
                    aEntry.EventArgs.Percentage = 100;
                    State = state;
                    aEntry.RefreshLines();
                    // The error branch shows the stored exception's message, so OnActionError
                    // stores the exception before calling this method.
                    if (state == enActionState.Error)
                    {
                        ActionEntry.EventArgs.StateInfo = aEntry.EventArgs.Exception.Message;
                    }
                    else
                    {
                        aEntry.EventArgs.StateInfo = Localization.wAppResources.Finished;
                        // On success the status reads Finished, and Helper.BeginBackground is
                        // given a 500 ms sleep and a step that sets Percentage to -1.
                        Helper.BeginBackground(() => System.Threading.Thread.Sleep(500), () => aEntry.EventArgs.Percentage = -1);
                    }
                    if (ActionCompleted != null)
                    {
                        ActionCompleted(this, aEntry);
                    }
                });
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }

        }


        protected virtual void OnActionError(Exception exception)
        {
            try
            {

                Helper.Invoke(() =>
                {
                    aEntry.EventArgs.Percentage = 100;
                    State = enActionState.Error;
                    // Stored before OnActionCompleted runs, because its error branch reads
                    // Exception.Message.
                    ActionEntry.EventArgs.Exception = exception;
                    OnActionCompleted(State);

                });
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }
        }



        public event ActionWorkerEventHandler ActionProgress;

        public event ActionWorkerEventHandler ActionCompleted;



        protected abstract void Start(Enum actionType);
        protected virtual bool Stop()
        {
            return true;
        }




        public void RunAsync(Enum actionType)
        {
            // Only a Ready worker starts. Calling again while busy just reports 100 percent with a
            // fixed text and does not restart.
            if (State == enActionState.Ready)
            {
                State = enActionState.InProgress;
                // For an action value X, the status becomes X, a space, then the localized
                // ActionInProgress text.
                aEntry.EventArgs.StateInfo = actionType.ToString() + " " + Localization.wAppResources.ActionInProgress;

                try
                {
                    BackgroundWorker bgw = new BackgroundWorker();
                    bgw.DoWork += (object s, DoWorkEventArgs args) =>
                        {
                            // Exceptions thrown by Start on the worker thread are caught here and
                            // routed to OnActionError. The BackgroundWorker's own completion event
                            // is not used.
                            try
                            {
                                Start(actionType);
                            }
                            catch (Exception ex)
                            {
                                OnActionError(ex);
                            }
                        };


                    bgw.RunWorkerAsync();
                }
                catch (Exception ex)
                {
                    // Covers failures in creating or starting the BackgroundWorker itself.
                    aEntry.EventArgs.Exception = ex;
                    OnActionError(ex);
                }

            }
            else
            {
                OnActionProgress(100, "Action in progress");
            }
        }

        public void RunAsync()
        {
            RunAsync(DefaultAction);
        }


        public void Cancel()
        {
            try
            {
                // State becomes Canceling before Stop runs. The base Stop does nothing and returns
                // true, and its result is not used here.
                State = enActionState.Canceling;
                ActionEntry.EventArgs.StateInfo = Localization.wAppResources.Canceled;
                Stop();
            }
            catch (Exception ex)
            {
                OnActionError(ex);
            }
        }


        public enActionState State
        {
            get
            {
                return state;
            }

            // Plain setter with no change notification, unlike the entry's properties.
            set
            {
                if (state != value)
                {
                    state = value;

                }
            }
        }

        public ActionEntry ActionEntry
        {
            get { return aEntry; }
        }



        public Enum DefaultAction
        {
            get;
            set;
        }

        public IActionWorker NextAction
        {
            get;
            set;
        }
    }
}
