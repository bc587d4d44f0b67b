/*
 * Holds two list models for a file explorer: a favorites list of folders and a file list for the
 * current folder, each with a popup menu of actions. Favorites are saved right after each
 * successful add or remove. The file model keeps a static clipboard shared by every instance: the
 * toCopy list plus a cut flag and a paste-mode flag. Copy, Cut and ToCopyDir fill the clipboard,
 * and Paste consumes it. Changing CurrentPath or Filter, or completing an action successfully,
 * reloads the list through RefreshFiles. RefreshFiles reads the folder listing, rebuilds Items
 * inside Helper.Invoke and raises RefreshFinished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using dradaRex;
using System.Windows;
using dorriVan;
using Microsoft.Phone.Controls;
using System.Windows.Controls;
using System.Collections;
using Microsoft.Phone.Tasks;
using System.Windows.Media.Imaging;
using System.IO.IsolatedStorage;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using wxNativeCOM;

namespace wPhoExplorer
{

    /// <summary>
    /// Favorites store named "Favorites", with a menu for removing an entry or showing its full
    /// path.
    /// </summary>
    public class FavoritesModelSTG : ActionPopupStorage<FolderItem>
    {
        public FavoritesModelSTG(ActionWorkers acWorker)
            : base(acWorker, "Favorites")
        {
        }

        /// <summary>
        /// Saving only when the base accepts the item keeps the stored list in step with what was
        /// actually added.
        /// </summary>
        public override bool Add(FolderItem folderItem)
        {
            bool res=base.Add(folderItem);
            if (res)
                base.Save();

            return res;
        }

        /// <summary>
        /// Removal is persisted only when the base reports the item was removed.
        /// </summary>
        public override bool Remove(FolderItem folderItem)
        {
            bool res = base.Remove(folderItem);
            if (res)
                base.Save();

            return res;
        }

        /// <summary>
        /// Favorite actions are appended only when the base agreed to build a menu; false is passed
        /// on unchanged.
        /// </summary>
        protected override bool InitPopupMenu(IList items,bool needSelected = true)
        {
            if (base.InitPopupMenu(items,needSelected))
            {
                base.PopupMenuItems.Add(new PopupMenuItem { Text = "Remove favorite", Action = enFavorites.RemoveFromFavorites });
                base.PopupMenuItems.Add(new PopupMenuItem { Text = "Show full path", Action = enFavorites.ShowFullPath });
    
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the base handling first, then the favorite-specific action. It returns true for
        /// every action, including ones it does not handle.
        /// </summary>
        protected override bool PerformAction(System.Enum enAction, FolderItem selectedItem,IList items)
        {
            base.PerformAction(enAction, selectedItem, items);
            switch ((enFavorites)enAction)
            {
                case enFavorites.ShowFullPath:
                    FilesModel.ShowFullPath(selectedItem);
                    break;
                case enFavorites.RemoveFromFavorites:
                    RemoveFromFavorites(selectedItem);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Removal and saving happen inside Helper.Invoke, followed by hiding the notification.
        /// </summary>
        private void RemoveFromFavorites(FolderItem folderItem)
        {
            Helper.Invoke( () =>
                {
                    Remove(folderItem);
                    wLogger.NotifyHide();
                });
        }

        /// <summary>
        /// Asks for a display name, prefilled with the current title. On OK, an empty name shows a
        /// warning and adds nothing. Otherwise the title is overwritten before Add, so the item
        /// keeps the new title even if Add returns false. The notification is hidden whatever the
        /// prompt result.
        /// </summary>
        public void AddToFavorites(FolderItem folderItem)
        {
            Helper.Invoke(delegate()
                {
                    string fullName = folderItem.Title;
                    InputPrompt.Show(global::Localization.wAppResources.Input, global::Localization.wAppResources.Name, fullName, false, (s, ea) =>
                        {
                            if (ea.PopUpResult == PopUpResult.Ok)
                            {
                                if (ea.Result == "")
                                    MessageBox.Show(global::Localization.wAppResources.FieldIsEmpty);
                                else
                                {
                                    folderItem.Title = ea.Result;
                                    Add(folderItem);
                                }
                            }
                            wLogger.NotifyHide();
                        });
                });
        }
    }

    /// <summary>
    /// File list for CurrentPath, filtered by Filter, with copy, cut, paste, delete, rename and
    /// open actions.
    /// </summary>
    public class FilesModel : ActionPopupModel<FileItem>
    {
        /// <summary>
        /// toCopy is assigned only here, so CanCopy and AddToCopy can rely on it being non-null.
        /// </summary>
        static FilesModel()
        {
            toCopy = new List<FileItem>();
        }

        public static List<FileItem> toCopy { get; private set; }


        /// <summary>
        /// Controls whether Paste appears in the popup menu.
        /// </summary>
        public static bool CanCopy
        {
            get
            {
                return toCopy.Count() > 0;
            }
        }

        /// <summary>
        /// Replaces the clipboard contents. A non-FileItem element throws InvalidCastException
        /// after the earlier elements were already added.
        /// </summary>
        public static void AddToCopy(IList iList)
        {
            toCopy.Clear();
            foreach (object o in iList)
                toCopy.Add((FileItem)o);
        }

        /// <summary>
        /// Puts a single directory path on the clipboard and clears flPasteFile, so Paste takes the
        /// directory branch and copies toCopy[0] with StorageX.CopyDir.
        /// </summary>
        public static void ToCopyDir(bool cut, string srcPath)
        {
            flCut = cut;
            AddToCopy(new List<FileItem> { new FileItem { FullFileName = srcPath } });
            flPasteFile = false;
        }

        /// <summary>
        /// flCut is handed to StorageX when pasting; flPasteFile is true for a file list from
        /// ToCopy and false for a directory from ToCopyDir.
        /// </summary>
        static bool flCut = false;
        static bool flPasteFile = false;

        public static void ShowFullPath(FolderItem folderItem)
        {
            Helper.Invoke( () =>
                {
                    MessageBox.Show(folderItem.FullPath, "Full path:", MessageBoxButton.OK);
                });
        }

        /// <summary>
        /// Navigates to the properties page with type=dir or type=file in the query string.
        /// </summary>
        public static void ShowProperties(bool folder)
        {
            Helper.Invoke(() =>
            {
                string tp = folder ? "dir" : "file";
                PhoneApplicationFrame frame = Application.Current.RootVisual as PhoneApplicationFrame;
                frame.Navigate(new Uri(  "/View/pgProperties.xaml?type=" + tp, UriKind.Relative));
            });
        }

        public FilesModel(ActionWorkers acWorker)
            : base("FilesModel", acWorker)
        {
            // Sets the field rather than the property, so construction does not trigger a refresh,
            // and RefreshFiles later uses "*.*".
            filter = "";
        }

        /// <summary>
        /// Passes false to the base whatever needSelected is, so a menu can be built with nothing
        /// selected. Open, Rename and Properties need a selection and exactly one item. Copy, Cut
        /// and Delete need a selection or any items. Paste needs a non-empty clipboard. Example:
        /// nothing selected, two items and an empty clipboard give Copy, Cut, Delete.
        /// </summary>
        protected override bool InitPopupMenu(IList items,bool needSelected = true)
        {
            if (base.InitPopupMenu(items,false))
            {
                bool flSelected = this.SelectedItem != null;   
                bool flMulti = flSelected || (items != null && items.Count > 0);

                if (flSelected && items != null && items.Count == 1)
                    PopupMenuItems.Add(new PopupMenuItem { Text = "Open", Action = enFilesAction.Open });

                if (flMulti)
                {
                    PopupMenuItems.Add(new PopupMenuItem { Text = "Copy", Action = enFilesAction.Copy });
                    PopupMenuItems.Add(new PopupMenuItem { Text = "Cut", Action = enFilesAction.Cut });
                }

                if (CanCopy)
                    PopupMenuItems.Add(new PopupMenuItem { Text = "Paste", Action = enFilesAction.Paste });

                if (flMulti)
                {
                    PopupMenuItems.Add(new PopupMenuItem { Text = "Delete", Action = enFilesAction.Delete });
                }

                if (flSelected && items != null && items.Count == 1)
                {
                    PopupMenuItems.Add(new PopupMenuItem { Text = "Rename", Action = enFilesAction.Rename });
                    PopupMenuItems.Add(new PopupMenuItem { Text = "Properties", Action = enFilesAction.ShowProperties });
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only Delete and Paste set the return value. Other actions return false even when they
        /// succeed, and any exception is logged and returns false.
        /// </summary>
        protected override bool PerformAction(System.Enum enAction, FileItem selectedItem,IList items)
        {
            base.PerformAction(enAction, selectedItem, items);

            bool fl = false;
            try
            {
                string nameDir = selectedItem != null ? selectedItem.ToString() : "";                 
                // Path.Combine with an empty name returns CurrentPath itself, so Paste targets the
                // selected entry or, with no selection, the current folder.
                string selFolder = System.IO.Path.Combine(CurrentPath, nameDir);

                switch ((enFilesAction)enAction)
                {
                    case enFilesAction.Open:
                        OpenFile(SelectedFile);
                        break;
                    case enFilesAction.Copy:
                        ToCopy(false,items);
                        break;
                    case enFilesAction.Cut:
       
                        ToCopy(true,items);
                        break;
                    case enFilesAction.Delete:

                        fl = DeleteFiles(items);
                        break;
                    case enFilesAction.Paste:
                        fl = Paste(selFolder);
                        break;
                    case enFilesAction.Rename:
                        RenameFile(Model.I.Files.SelectedFile);
                        break;
                    case enFilesAction.ShowProperties:
                        ShowProperties(false);
                        break;
                    case enFilesAction.NewText:
                        NewText(nameDir);
                        break;
                    case enFilesAction.NewPicture:
                        NewPicture(nameDir);
                        break;
                    case enFilesAction.Create:
                        break;
                }
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                return false;
            }
            
            return fl;
        }

        void NewText(string selFolder)
        {

        }
        /// <summary>
        /// Opens the camera. On OK, the destination path is computed from the photo's original file
        /// name and the photo is loaded into a BitmapImage.
        /// </summary>
        void NewPicture(string selFolder)
        {
            var task = new CameraCaptureTask();

            task.Completed += (object sender, PhotoResult e) =>
                {
                    if (e.TaskResult == TaskResult.OK)
                    {
                        string fileName = System.IO.Path.GetFileName(e.OriginalFileName);
                        string dstName = System.IO.Path.Combine(selFolder, fileName);
                        var bitmap = new BitmapImage();
                        bitmap.SetSource(e.ChosenPhoto);
                    }
                };
            task.Show();
        }
        /// <summary>
        /// After the base handling, a failure shows the native error message if FileX has one, and
        /// a success reloads the list.
        /// </summary>
        protected override void OnActionCompleted(System.Enum enAction, FileItem selectedItem, IList items, bool success)
        {
            base.OnActionCompleted(enAction, selectedItem, items, success);
            EvaluateRes(success);
            if (success)
                RefreshFiles();
        }

        /// <summary>
        /// An empty selection leaves the clipboard and both flags untouched; otherwise the
        /// file-list paste mode is selected.
        /// </summary>
        void ToCopy(bool cut,IList selectedItems)
        {
            if (selectedItems.Count > 0)
            {
                AddToCopy(selectedItems);
                flCut = cut;
                flPasteFile = true;
            }
        }

        #region Properties
        public string Filter
        {
            get { return filter; }
            // Every assignment reloads the list, even if the value is unchanged.
            set { filter = value; OnPropertyChanged("Filter"); RefreshFiles(); }
        }
        private string filter;

        public FileItem SelectedFile
        {
            get { return SelectedItem; }
            set { SelectedItem = value; OnPropertyChanged("SelectedFile"); }
        }

        public string CurrentPath
        {
            get { return cPath; }
            // Reloads only when the path actually changes, so reassigning the same path does no
            // work.
            set { if (cPath != value)
                {
                    cPath = value;
                    RefreshFiles();
                }
            }
        }
        private string cPath;

        /// <summary>
        /// Raises RefreshFinished before hiding the progress notification through Helper.Invoke.
        /// </summary>
        protected void OnRefreshFinished()
        {
            if (RefreshFinished != null)
                RefreshFinished(this, new EventArgs());

            Helper.Invoke(() =>
                {
                    wLogger.NotifyHide();
                });
        }
        public event EventHandler RefreshFinished;

        #endregion
        
        #region Private
        /// <summary>
        /// Example: GetNote(3, "files", "file") gives "3 files", a count of 1 gives "1 file", and 0
        /// gives "". Negative counts take the singular.
        /// </summary>
        private string GetNote(int cnt, string plural, string single)
        {
            if (cnt == 0)
                return "";
            string res = cnt.ToString() + " ";
            res += cnt > 1 ? plural : single;
            return res;
        }

        /// <summary>
        /// Example: Filter "abc" with CurrentPath \Docs lists \Docs\*abc*, and an empty Filter
        /// lists \Docs\*.*. The listing is read before Helper.Invoke, and Items is rebuilt inside
        /// it. If the listing throws, the exception is logged and RefreshFinished is still raised.
        /// </summary>
        private void RefreshFiles()
        {
            wLogger.NotifyProgress(global::Localization.wAppResources.Loading);
           
            string pattern;
            try
            {
                pattern = Filter == "" ? "*.*" : "*" + Filter + "*";
                string FolderFullPath = CurrentPath;
                List<DirectoryX> dir = DirectoryX.GetFilesAndFolders(System.IO.Path.Combine(FolderFullPath, pattern));

                Helper.Invoke(() =>
                    {
                        try
                        {
                            this.Items.Clear();
                            FileItem fi;
                            foreach (DirectoryX o in dir)
                            {
                                fi = new FileItem(o.RAW);
                                // Each item's full path is the listed folder joined with the
                                // entry's cFileName.
                                fi.FullFileName = System.IO.Path.Combine(FolderFullPath, o.RAW.cFileName);
                                this.Items.Add(fi);
                            }

                            wLogger.NotifyHide();
                            OnRefreshFinished();

                        }
                        catch (Exception ex)
                        {
                           wLogger.I.Exception = ex;
                        }
                    });
            }
            catch (Exception ex)
            {
                Helper.Invoke(() =>
                {
                    wLogger.I.Exception = ex;
                    OnRefreshFinished();
                });
            }
        }

        /// <summary>
        /// Success shows nothing. On failure, a non-zero FileX.ErrorCode is masked to its low 16
        /// bits before the message lookup; for example, 0x12340020 becomes 0x0020. Exceptions at
        /// either level are logged, not rethrown.
        /// </summary>
        private static void EvaluateRes(bool res)
        {
            try
            {
                if (!res)
                {
                    Helper.Invoke(() =>
                        {
                            try
                            {
                                if (FileX.ErrorCode != 0)
                                    MessageBox.Show(SystemX.GetErrorMessage(FileX.ErrorCode & 0xFFFF));
                            }
                            catch (Exception ieEx)
                            {
                                wLogger.I.Exception = ieEx;
                            }
                        });
                }
            }
            catch (Exception oEx)
            {
                wLogger.I.Exception = oEx;
            }
        }

        #endregion Private

        #region ActionsForFiles

        /// <summary>
        /// Does nothing when no item is selected.
        /// </summary>
        public void OpenSelected()
        {
            if (this.SelectedItem != null)
                OpenFile(this.SelectedItem);
        }

        /// <summary>
        /// Opens the file with an empty argument string; exceptions are logged and not rethrown.
        /// </summary>
        static void OpenFile(FileItem fileItem)
        {
            try
            {
                FileX.ShellExecute(fileItem.FullFileName, "");
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }
        }

        /// <summary>
        /// Tries every item even after a failure and logs each failed title. It returns true only
        /// if all deletions succeeded. Null or empty input returns false without refreshing;
        /// otherwise the list reloads once after the loop.
        /// </summary>
        internal bool DeleteFiles(IList selectedItems)
        {
            bool fl = false;
            if (selectedItems != null && selectedItems.Count > 0)
            {
                fl = true;
                foreach (FileItem o in selectedItems)
                {
                    if (!FileX.Delete(o.FullFileName, false))
                    {
                        fl = false;
                        wLogger.Notify("Delete problem. "+o.Title, false, true);
                    }
                }
                RefreshFiles();
            }
            return fl;
        }

        /// <summary>
        /// File mode copies the whole clipboard and refreshes on success. Directory mode copies
        /// only toCopy[0] and does not refresh here. The clipboard is cleared only on success, so
        /// CanCopy keeps Paste in the menu after a failure. EvaluateRes shows any error.
        /// </summary>
        internal bool Paste(string dstPath)
        {
            bool res=false;
            if (flPasteFile)
            {
                res = StorageX.CopyFiles(toCopy, dstPath, flCut);
                if (res)
                    RefreshFiles();
            }
            else
            {
                res = StorageX.CopyDir(toCopy[0].FullFileName, dstPath, flCut, false);
            }

            if (res)
                toCopy.Clear();

            EvaluateRes(res);
            return res;
        }

        /// <summary>
        /// Prompts with the current file name. On OK, an empty name warns, an unchanged name does
        /// nothing, and any other name moves the file to that name within its own directory. A
        /// failed move logs a notice; a successful one reloads the list.
        /// </summary>
        internal void RenameFile(FileItem fileItem)
        {
            Helper.Invoke( () =>
                {
                    try
                    {
                        string oldFileName = fileItem.FullFileName;
                        var p = new InputPrompt();
                        p.Completed += ((s, ea) =>
                        {
                            if (ea.PopUpResult == PopUpResult.Ok)
                            {
                                if (ea.Result == "")
                                    MessageBox.Show("File name is empty !");
                                else if (ea.Result != Path.GetFileName(oldFileName))
                                {
                                    bool rs = FileX.Move(oldFileName, System.IO.Path.Combine(System.IO.Path.GetDirectoryName(oldFileName), ea.Result));
                                    if (rs == false)
                                        wLogger.Notify("Rename file problem " + ea.Result, false, true);
                                    else
                                        RefreshFiles();
                                }
                            }
                        });
                        p.IsCancelVisible = true;
                        p.Value = Path.GetFileName(oldFileName);
                        p.Show();

                    }
                    catch (Exception ex)
                    {
                        wLogger.I.Exception = ex;
                    }
                });

        }

        #endregion
        /// <summary>
        /// Reloads the list without changing the path or filter.
        /// </summary>
        public void Refresh()
        {
            RefreshFiles();
        }
    }
}
