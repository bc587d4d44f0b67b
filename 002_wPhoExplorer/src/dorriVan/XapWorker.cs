/*
 * Installs, updates and uninstalls application packages as an action worker, reporting through the
 * base class's OnActionProgress, OnActionError and OnActionCompleted. Start picks the path from
 * the default action. Install updates an already installed package or installs it fresh, and
 * uninstall removes it. Each path builds an ApplicationApi.Application context for a package file
 * in this app's isolated store. It then hands the context to a new thread that loops on
 * WaitForEvent, relaying percentages until a completion state or an error ends the loop. The
 * static Run, Install and Uninstall helpers create a worker, forward its ActionCompleted to the
 * caller's callback and start it asynchronously.
 */
using System;
using System.Windows;
using System.Threading;
using System.IO;
using System.Windows.Controls;
using Localization;
using dradaRex;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using wxNativeCOM;

namespace dorriVan
{
    public class XapWorker : ActionWorker<enXapWorker>
    {
        Storage stg;
        public XapWorker(ActionEntry actionEntry, Storage storage, System.Enum defaultActionType)
            : base(actionEntry, defaultActionType)
        {
            stg = storage;
        }

        /// <summary>
        /// The branch comes from the DefaultAction given to the constructor, not from the
        /// actionType argument. Any exception from either path is logged, and callers only see a
        /// generic not-supported error.
        /// </summary>
        protected override void Start(System.Enum actionType)
        {
            XapEntry appEntry = (XapEntry)base.ActionEntry;
            try
            {
                switch ((enXapWorker)base.DefaultAction)
                {
                    case enXapWorker.Install:

                        // A fixed 99 is shown before work starts; real percentages arrive later
                        // from InstallThread.
                        OnActionProgress(99, wAppResources.Installing);
                            InstallXap(appEntry);
                            // Installed is read right after InstallXap returns, before the
                            // background updates it started have necessarily run.
                            OnActionProgress(99,appEntry.Installed ?  wAppResources.Installed :"");
                   
                            break;
                    case enXapWorker.Uninstall:
                        OnActionProgress(99, wAppResources.Uninstall);
                       
                        // No completion text is shown here; completion is reported by
                        // InstallThread.
                        UninstallXap(appEntry);
                     
                        break;

                }
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                OnActionError(new Exception(wAppResources.NotSupported));
            }
        }

        /// <summary>
        /// Runs on its own thread and blocks on WaitForEvent until the operation ends. An error
        /// event reports a failure naming the action. An install, remove or update completion
        /// re-queries the package by Guid, stores the result on the entry and reports Completed.
        /// Any other event counts as progress. An invalid context skips the loop, so this method
        /// reports nothing for it.
        /// </summary>
        void InstallThread(object obj)
        {

            global::ApplicationApi.Application ctx = (global::ApplicationApi.Application)obj;
            if (ctx.IsValidContext())
            {
                bool fl = false;
                while (!fl)
                {
                    var ev = ctx.WaitForEvent();
                    if (ev.error)
                    {
                        OnActionError(new Exception(base.DefaultAction + " " + wAppResources.Problem));
                        fl = true;
                    }
                    else
                    {
                        if (ev.state == global::ApplicationApi.Application.InstallationState.AppInstallCompleted
                            || ev.state == global::ApplicationApi.Application.InstallationState.AppRemoveCompleted
                            || ev.state == global::ApplicationApi.Application.InstallationState.AppUpdateCompleted)
                        {
                            ((XapEntry)base.ActionEntry).Installed = IsInstalled(((XapEntry)base.ActionEntry).Guid);
                            OnActionCompleted(enActionState.Completed);
                            fl = true;
                        }
                        else
                        {
                            // Example: progress 42 during Install yields the text "Install 42%";
                            // the action name is concatenated first and only {0} is filled by
                            // Format.
                            int p = Convert.ToInt32(ev.progress);
                            string s = string.Format(base.DefaultAction + " {0}%", p.ToString());
                            OnActionProgress(p, s);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Builds the package path from the manifest product id with its braces stripped. Example:
        /// id {ABC} and file a.xap give \Applications\Data\ABC\Data\IsolatedStore\a.xap.
        /// </summary>
        static global::ApplicationApi.Application GetAppContext(XapEntry appEntry)
        {
            string productId = ManifestAppInfo.Info.ProductId.Replace("{", "").Replace("}", "");

            string xapStorage = string.Format(@"\Applications\Data\{0}\Data\IsolatedStore\", productId);
            string xapFullName = Path.Combine(xapStorage, appEntry.FileName);

            return new global::ApplicationApi.Application(xapFullName, appEntry.GUID);

        }

        /// <summary>
        /// Uninstall is called only when the package is installed, but the monitoring thread is
        /// started either way.
        /// </summary>
        void UninstallXap(XapEntry appEntry)
        {
            try
            {
                global::ApplicationApi.Application ctx = GetAppContext(appEntry);

                if (ctx.IsInstalled())
                    ctx.Uninstall();

                Thread installThread = new Thread(this.InstallThread);
                installThread.Start(ctx);
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                // Rethrown after logging, so Start's catch turns it into the generic not-supported
                // error.
                throw ex;
            }
        }

        /// <summary>
        /// A true result from Update or Install means the operation runs asynchronously, and
        /// InstallThread follows it. A false result reports a problem at once and logs whether the
        /// context was valid.
        /// </summary>
        public void InstallXap(XapEntry appEntry)
        {
            bool fl = false;
            try
            {

                global::ApplicationApi.Application ctx = GetAppContext(appEntry);

                if (ctx.IsInstalled())
                    fl = ctx.Update();
                else
                    fl = ctx.Install();

                if (fl)// it's async operation
                {
                    Thread installThread = new Thread(this.InstallThread);
                    installThread.Start(ctx);
                }
                else
                {
                    wLogger.Notify("Valid context = " + ctx.IsValidContext().ToString(), false, true);
                    OnActionError(new Exception(base.DefaultAction + " " + wAppResources.Problem));
                }
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                throw ex;
            }
            finally
            {
                // The finally block runs on success, failure and exception alike. It gives
                // Helper.BeginBackground an installation query and a follow-up that applies the
                // result.
                bool isInstalled = appEntry.Installed;
                Helper.BeginBackground(() =>
                    {
                        isInstalled = IsInstalled(appEntry.Guid);
                    },
                    () =>
                    {
                        if (!fl) // an operation started sets Installed as it completes (InstallThread)
                            appEntry.Installed = isInstalled;
                    });
            }
        }

        /// <summary>
        /// Any exception while creating or querying the context is logged and treated as not
        /// installed.
        /// </summary>
        public static bool IsInstalled(Guid guid)
        {
            try
            {
                global::ApplicationApi.Application ctx = new global::ApplicationApi.Application(guid);
                return ctx.IsInstalled();
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                return false;
            }
        }
        /// <summary>
        /// A null asyncResult is allowed; the handler forwards ActionCompleted only when a callback
        /// was given.
        /// </summary>
        public static void Run(XapEntry entry, enXapWorker action, ActionWorkerEventHandler asyncResult = null)
        {
            var xWorker = new XapWorker(entry, Storage.I, action);
            xWorker.ActionCompleted += (actWorker, actEntry) =>
                {
                    if (asyncResult != null)
                        asyncResult(actWorker, actEntry);
                };

            xWorker.RunAsync();
        }

        public static void Install(XapEntry entry, ActionWorkerEventHandler asyncResult = null)
        {
            Run(entry, enXapWorker.Install, asyncResult);            
        }
        public static void Uninstall(XapEntry entry, ActionWorkerEventHandler asyncResult = null)
        {
            Run(entry, enXapWorker.Uninstall, asyncResult);
        }

        /// <summary>
        /// Starts the app at its "_default" task. Failures propagate as exceptions, so the method
        /// returns only true.
        /// </summary>
        public static bool Launch(Guid guid)
        {
            try
            {
                global::ApplicationApi.Launch(guid, "_default");

                return true;


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
