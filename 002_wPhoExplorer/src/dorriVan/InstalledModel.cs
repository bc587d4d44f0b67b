/*
 * Lists the phone's visible installed applications as popup-menu entries and launches or
 * uninstalls the one chosen. Read turns each ApplicationInfo returned by ApplicationApi into an
 * InstallItem and keeps the ApplicationInfo in Tag. PerformAction later casts Tag back to get the
 * product ID that Launch and Uninstall both need. After an uninstall the base Load is called again
 * so the list can be rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace dorriVan
{
    public class InstalledModel : ActionPopupModel<InstallItem>
    {
        public InstalledModel(ActionWorkers acWorker)
            : base("Installed", acWorker)
        { }

        protected override bool InitPopupMenu(IList items, bool needSelected = true)
        {
            // Launch and Uninstall are added only when the base class has built the menu;
            // otherwise the method reports that no menu was built.
            if (base.InitPopupMenu(items, needSelected))
            {
                PopupMenuItems.Add(new PopupMenuItem { Text = "Launch", Action = enInstalled.Launch });
                PopupMenuItems.Add(new PopupMenuItem { Text = "Uninstall", Action = enInstalled.Uninstall });
                return true;
            }
            return false;
        }

        protected override void Read(ref IList<InstallItem> items, Action asyncReadResult)
        {
            List<global::ApplicationApi.ApplicationInfo> ias = global::ApplicationApi.GetAllVisibleApplications();
            items = new List<InstallItem>();
            foreach (global::ApplicationApi.ApplicationInfo ai in ias)
            {
                // Applications with an empty install folder are left out of the list.
                if (ai.InstallFolder != "")
                {
                    // Tag holds the ApplicationInfo itself, so actions can use it without looking
                    // it up again. The product ID serves both as the note text and as the Guid.
                    InstallItem ii = new InstallItem
                    {
                        Title = ai.Title,
                        FileName = ai.InstallFolder,
                        ImageUrl = ai.ApplicationIcon,
                        Note = ai.ProductID().ToString(),
                        Tag = ai,
                        Guid = ai.ProductID()
                    };
                    items.Add(ii);
                }
            }
            base.Read(ref items, asyncReadResult);
        }


        protected override bool PerformAction(Enum enAction, InstallItem selectedItem, IList items)
        {
            // Any exception from the base call, the Tag cast or the API call is logged, and the
            // action then reports false.
            try
            {
                base.PerformAction(enAction, selectedItem, items);
                global::ApplicationApi.ApplicationInfo ai = (global::ApplicationApi.ApplicationInfo)selectedItem.Tag;
                switch ((enInstalled)enAction)
                {
                    case enInstalled.Launch:
                        LaunchApp(ai);
                        break;
                    case enInstalled.Uninstall:
                        UninstallApp(ai);
                        break;
                }
                return true;
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                return false;
            }
        }

        private void UninstallApp(global::ApplicationApi.ApplicationInfo applicationInfo)
        {
            global::ApplicationApi.Uninstall(applicationInfo.ProductID());
            // Reloads the list so the removed application drops out of it.
            base.Load(false);
        }

        private void LaunchApp(global::ApplicationApi.ApplicationInfo applicationInfo)
        {
            global::ApplicationApi.Launch(applicationInfo.ProductID(), "_default");
        }
    }
}
