/*
 * Adds two menu entries to the installed-applications list; they open an application's data folder
 * or its install folder in the folder browser. PerformAction first lets the base class handle
 * Launch and Uninstall. It then gets the chosen application's folder from FileX using the product
 * ID and passes it to Model's FolderModel.
 */
using System;
using System.Collections;
using System.IO;
using dorriVan;
using wxNativeCOM;

namespace wPhoExplorer
{
    public class InstalledExModel : InstalledModel
    {

        public InstalledExModel(ActionWorkers acWorkers)
            : base(acWorkers)
        { }

        protected override bool InitPopupMenu(IList items, bool needSelected = true)
        {
            if (base.InitPopupMenu(items, needSelected))
            {
                PopupMenuItems.Add(new PopupMenuItem { Text = "Show App Data", Action = enInstalled.ShowAppDataFolder });
                PopupMenuItems.Add(new PopupMenuItem { Text = "Show Install folder", Action = enInstalled.ShowInstallFolder });
                return true;
            }
            return false;
        }

        protected override bool PerformAction(Enum enAction, InstallItem selectedItem, IList items)
        {
            // Launch and Uninstall are carried out by this base call; its result is not passed on.
            base.PerformAction(enAction, selectedItem, items);
            {
                ApplicationApi.ApplicationInfo ai = (ApplicationApi.ApplicationInfo)selectedItem.Tag;
                switch ((enInstalled)enAction)
                {
                    case enInstalled.ShowAppDataFolder:
                        string p = FileX.GetISDataPath(ai.ProductID());
                        // The data folder opens at panorama index 1 and the install folder at
                        // index 2. The FolderItem takes the last path segment as its name.
                        Model.I.Folders.SwitchToFiles(new FolderItem { Name = Path.GetFileName(p), FullPath = p }, 1);
                        break;
                    case enInstalled.ShowInstallFolder:
                        string p2 = FileX.GetInstallPath(ai.ProductID());
                        Model.I.Folders.SwitchToFiles(new FolderItem { Name = Path.GetFileName(p2), FullPath = p2 }, 2);
                        break;
                }
            }
            return true;
        }
    }

}
