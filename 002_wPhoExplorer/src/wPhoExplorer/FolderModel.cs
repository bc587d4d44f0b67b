/*
 * Browses the device's directories as a list of FolderItem entries and offers folder actions
 * through a popup menu. Setting CurrentPath raises a change notification and then rebuilds the
 * list through RefreshFolders. SelectedFolder raises its own notification, which Model uses to
 * point the files view at the chosen folder. Delete and paste act at once. Rename and create open
 * an InputPrompt, and its Completed handler does the work and then refreshes. Copy and cut only
 * record the source through FilesModel; a later paste into CurrentPath carries them out.
 * FolderItem stores a folder's name, its full path and a note built from its attributes and
 * creation time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Localization;
using dradaRex;
using dorriVan;
using wxNativeCOM;

namespace wPhoExplorer
{
    public class FolderModel : ActionPopupModel<FolderItem>
    {
        /// <summary>
        /// Backing field of CurrentPath. It starts as an empty string and is changed only through
        /// the CurrentPath setter.
        /// </summary>
        private string curPath;
        public FolderModel(ActionWorkers acWorker)
            : base("FolderModel", acWorker)
        {
            curPath = "";
        }

        public FolderItem SelectedFolder
        {
            get { return SelectedItem; }
            set
            {
                SelectedItem = value;
                OnPropertyChanged("SelectedFolder");
            }
        }
        public string CurrentPath
        {
            get { return curPath; }
            // Every assignment, even of the same value, notifies listeners first and then calls
            // RefreshFolders. Listeners therefore see the new path before the folder list is
            // rebuilt.
            set
            {
                curPath = value;
                OnPropertyChanged("CurrentPath");
                RefreshFolders();
            }
        }

        protected override bool InitPopupMenu(IList items, bool needSelected = true)
        {
            // Passes false for needSelected so the menu is built even when nothing is selected.
            // Paste and Create Folder then act on CurrentPath itself.
            if (base.InitPopupMenu(items, false))
            {
                // Paste is offered only while FilesModel reports that something has been copied or
                // cut.
                if (FilesModel.CanCopy)
                {
                    PopupMenuItems.Add(new PopupMenuItem { Text = "Paste", Action = enFolderAction.PasteDir });
                }
                PopupMenuItems.Add(new PopupMenuItem { Text = "Create Folder", Action = enFolderAction.CreateDir });
                // Actions that need a particular folder are offered only when one is selected.
                if (SelectedFolder != null)
                {
                    PopupMenuItems.Add(new PopupMenuItem { Text = "Copy Folder", Action = enFolderAction.CopyDir });
                    PopupMenuItems.Add(new PopupMenuItem { Text = "Cut Folder", Action = enFolderAction.CutDir });
                    PopupMenuItems.Add(new PopupMenuItem { Text = "Rename Folder", Action = enFolderAction.RenameDir });
                    PopupMenuItems.Add(new PopupMenuItem { Text = "Delete Folder", Action = enFolderAction.DeleteDir });
                    PopupMenuItems.Add(new PopupMenuItem { Text = "Add to favorites", Action = enFolderAction.AddToFavorites });
                    PopupMenuItems.Add(new PopupMenuItem { Text = "Properties", Action = enFolderAction.ShowProperties });
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Execute a popup action on the selected folder
        /// </summary>
        /// <param name="enAction">one of enFolderAction</param>
        protected override bool PerformAction(Enum enAction, FolderItem selectedItem, IList items)
        {
            base.PerformAction(enAction, selectedItem, items);
            bool res = true;

            {
                // Exceptions raised while dispatching are logged and swallowed. res keeps whatever
                // value it held when the exception was thrown.
                try
                {
                    // With no selected item, the name becomes an empty string and the path becomes
                    // the root "\".
                    string folderName = (selectedItem != null ? selectedItem.ToString() : "");
                    string path = (selectedItem != null ? selectedItem.FullPath : "\\");
                    switch ((enFolderAction)enAction)
                    {
                        case enFolderAction.CreateDir:
                            // New folders are created inside the folder being shown, not inside
                            // the selected one.
                            CreateDir(CurrentPath);
                            break;
                        case enFolderAction.CopyDir:
                            // Copy and cut only record the source path with FilesModel; the first
                            // argument is true for a cut and false for a copy.
                            FilesModel.ToCopyDir(false, path);
                            break;
                        case enFolderAction.CutDir:
                            FilesModel.ToCopyDir(true, path);
                            break;
                        case enFolderAction.PasteDir:
                            // The paste goes through the files model into CurrentPath. The folder
                            // list is reloaded only when the paste reports success, and a false
                            // result is returned to the caller.
                            res = Model.I.Files.Paste(CurrentPath);
                            if (res)
                            { RefreshFolders(); }
                            break;
                        case enFolderAction.RenameDir:
                            // The old name is the last segment of the selected item's Name, and
                            // the rename takes place under CurrentPath.
                            RenameDir(CurrentPath, Path.GetFileName(folderName));
                            break;
                        case enFolderAction.DeleteDir:
                            // Removes the selected folder's full path and reloads the list only on
                            // success.
                            res = StorageX.RemoveDir(path);
                            if (res)
                            { RefreshFolders(); }
                            break;

                        case enFolderAction.ShowFullPath:
                            FilesModel.ShowFullPath(selectedItem);
                            break;
                        case enFolderAction.ShowProperties:
                            FilesModel.ShowProperties(true);
                            break;
                        case enFolderAction.AddToFavorites:
                            Model.I.Favorites.AddToFavorites(selectedItem);
                            break;
                    }
                }
                catch (Exception ex) { wLogger.I.Exception = ex; }
            }
            return res;
        }

        /// <summary>
        /// Asks for a new name in an InputPrompt pre-filled with the old name, and renames the
        /// folder when the prompt is confirmed. The rename happens later, in the Completed handler,
        /// so this method returns before anything is renamed.
        /// </summary>
        public void RenameDir(string path, string oldFolderName)
        {
            Helper.Invoke(new Action(() =>
            {
                try
                {
                    InputPrompt p = new InputPrompt();
                    p.Completed += (sender, ea) =>
                    {
                        if (ea.PopUpResult == dorriVan.PopUpResult.Ok)
                        {
                            // An empty name shows a message and leaves the folder unchanged. An
                            // unchanged name does nothing.
                            if (ea.Result == "")
                            {
                                MessageBox.Show("Folder name is empty !");
                                return;
                            }
                            if (ea.Result != oldFolderName)
                            {
                                // For example, path "\Data" with old name "A" and new name "B"
                                // renames "\Data\A" to "\Data\B".
                                bool r = FileX.RenameDirectory(Path.Combine(path, oldFolderName), Path.Combine(path, ea.Result));
                                if (r)
                                {
                                    // On success the selected item's path, name and title are
                                    // rewritten to the new name, so SelectedFolder no longer
                                    // carries the old path; then the list is reloaded.
                                    SelectedFolder.FullPath = Path.Combine(path, ea.Result);
                                    SelectedFolder.Name = ea.Result;
                                    SelectedFolder.Title = ea.Result;
                                    RefreshFolders();
                                }
                            }
                        }
                    };
                    p.Title = "Rename folder";
                    p.Message = "New folder name";
                    p.Value = oldFolderName;
                    p.IsCancelVisible = true;
                    p.Show();
                }
                catch (Exception ex)
                {
                    wLogger.I.Exception = ex;
                }
            }), true);
        }

        /// <summary>
        /// Asks for a folder name, defaulting to "New Folder", and creates that folder under path
        /// when the prompt is confirmed with a non-empty name. The list is reloaded only if
        /// creation reports success. As with RenameDir, the folder is created later, in the
        /// Completed handler.
        /// </summary>
        public void CreateDir(string path)
        {
            Helper.Invoke(new Action(() =>
            {
                InputPrompt p = new InputPrompt();
                p.Completed += (sender, ea) =>
                {
                    if (ea.PopUpResult == dorriVan.PopUpResult.Ok)
                    {
                        if (ea.Result == "")
                        {
                            MessageBox.Show("Folder name is empty !");
                            return;
                        }
                        bool r = FileX.CreateDirectory(Path.Combine(path, ea.Result));
                        if (r)
                        { RefreshFolders(); }
                    }
                };
                p.Title = "Create folder";
                p.Message = "New folder name";
                p.Value = "New Folder";
                p.IsCancelVisible = true;
                p.Show();
            }), true);
        }

        /// <summary>
        /// Rebuilds RawItems from the subdirectories of CurrentPath while a loading notice is
        /// shown. The listing is fetched before RawItems is cleared, so if the fetch throws, the
        /// old items stay. In every case the finally block marks the data ready, raises the loaded
        /// notification and hides the notice.
        /// </summary>
        public void RefreshFolders()
        {
            Helper.Invoke(new Action(() =>
            {
                try
                {
                    wLogger.NotifyProgress(wAppResources.Loading);
                    DirectoryItem[] dirs = DirectoryX.GetDirectories(CurrentPath);
                    RawItems.Clear();

                    foreach (DirectoryItem dix in dirs)
                    {
                        // The note holds the raw attribute flags as a number, then " | Created: ",
                        // then the creation time as a short date and a long time.
                        FolderItem newFI = new FolderItem(dix.RAW.dwFileAttributes.ToString() +
                            " | Created: " + dix.RAW.ftCreationTime.GetDateTime().ToShortDateString() + " " +
                            dix.RAW.ftCreationTime.GetDateTime().ToLongTimeString())
                        { Title = dix.ToString(), Name = dix.ToString(), FullPath = dix.FullPath };
                        // If adding one item fails, the failure is logged and the loop moves on to
                        // the next directory.
                        try { RawItems.Add(newFI); }
                        catch (Exception ex) { wLogger.I.Exception = ex; }
                        // Inside the two application folders, each subfolder name is passed to
                        // ApplicationInfo. The entry's title becomes the application's title, and
                        // its product ID is put on the first line of the note.
                        if (CurrentPath == "\\Applications\\Install" || CurrentPath == "\\Applications\\Data")
                        {
                            ApplicationApi.ApplicationInfo a = new ApplicationApi.ApplicationInfo(newFI.Name);
                            newFI.Note = a.ProductID().ToString() + Environment.NewLine + newFI.Note;
                            newFI.Title = a.Title;
                        }
                    }
                }
                catch (Exception ex)
                { wLogger.I.Exception = ex; }
                finally
                {
                    DataState = enDataState.Ready;
                    this.OnDataLoaded(ref rawItems);
                    wLogger.NotifyHide();
                }
            }), true);
        }

        /// <summary>
        /// Shows the given folder and moves the panorama to panoramaIndex, or shows a notice if the
        /// path does not exist. SelectedFolder is set before CurrentPath, and both notifications
        /// make Model point the files view at fi.FullPath. Setting CurrentPath also lists fi's
        /// subfolders.
        /// </summary>
        public void SwitchToFiles(FolderItem fi, int panoramaIndex)
        {
            if (DirectoryX.Exists(fi.FullPath))
            {
                Helper.Invoke(new Action(() =>
                {
                    SelectedFolder = fi;
                    this.CurrentPath = fi.FullPath;
                    Model.I.SelectedPanoramaIndex = panoramaIndex;
                }), true);
            }
            else
                wLogger.Notify("Path not exists", false, true);
        }
    }

    //----------------------------------------
    public class FolderItem : ActionEntry
    {
        public FolderItem()
            : this("")
        { }
        /// <summary>
        /// All string members start empty rather than null, so ToString returns an empty string for
        /// an unset item.
        /// </summary>
        public FolderItem(string note)
        {
            Title = "";
            Name = "";
            Note = note;
            FullPath = "";
        }

        public string Name { get; set; }
        public string FullPath { get; set; }

        /// <summary>
        /// Returns Name, which PerformAction uses as the folder name when renaming.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return Name;
            }
            catch { return ""; }
        }
    }
}
