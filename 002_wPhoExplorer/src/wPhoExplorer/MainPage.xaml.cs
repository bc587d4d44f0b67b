/*
 * Main panorama page of the explorer. It binds to the Model singleton and passes list gestures and
 * menu clicks to the folder, file, favorites and installed models. It also keeps the panorama
 * headers in step with the current path and the file filter. Creating the page starts browsing at
 * the root, and each navigation to the page reloads favorites and installed applications and
 * updates the tile. The back key goes up one folder level at a time until the root is reached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using dradaRex;
using Localization;
using wxNativeCOM;
using dorriVan;
using wPhoController;


namespace wPhoExplorer
{
    public partial class MainPage : wPageMain
    {
        public MainPage()
        {
            InitializeComponent();
            this.DataContext = Model.I;
            // After each file-list refresh, the handler moves focus back to the page.
            Model.I.Files.RefreshFinished += new EventHandler(Files_RefreshFinished);
            // Setting the path starts the first folder listing and, through Model, points the
            // files view at the root.
            Model.I.Folders.CurrentPath = "\\";
        }

        void Files_RefreshFinished(object sender, EventArgs e)
        {
            this.Focus();
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Away from the root, the back key goes up one folder instead of leaving the page.
            // Only at "\" does the default back handling run.
            if (Model.I.Folders.CurrentPath != "\\")
            {
                e.Cancel = true;
                FolderControl.BackFolder();
                return;
            }
            base.OnBackKeyPress(e);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            Model.I.Favorites.Load(false);
            Model.I.Installed.Load(false);

            StorageInfo s = default(StorageInfo);
            FileX.GetDiskFreeSpaceEx(ref s);

            wPhoExplorerAgent.ScheduledAgent.SetTile();
        }

        private void miAbout_Click(object sender, EventArgs e)
        {
            pgAbout.Show(this);
        }

        private void FolderControl_SelectedFolderChanged(object sender, EventArgs e)
        {
            Model.I.Folders.SelectedFolder = FolderControl.SelectedFolder;
        }

        private void FolderControl_PathChanged(object sender, EventArgs e)
        {
            try
            {
                // The header shows the last path segment followed by a backslash; for example,
                // "\Windows\Fonts" gives "Fonts\". The root shows "\", and any failure falls back
                // to "\".
                piFolder.Header = Model.I.Folders.CurrentPath == "\\" ? "\\" : System.IO.Path.GetFileName(Model.I.Folders.CurrentPath.Replace('\\', System.IO.Path.DirectorySeparatorChar)) + "\\";
            }
            catch
            {
                piFolder.Header = "\\";
            }
        }

        private void lstFiles_DoubleTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (lstFiles.SelectedItem != null)
            {
                FileItem f = (FileItem)lstFiles.SelectedItem;
                FileX.ShellExecute(f.FullFileName, "");
            }
        }

        private void lstFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly selected item is passed to the files model. A change that only
            // deselects leaves SelectedFile as it was.
            if (e.AddedItems.Count > 0)
            {
                FileItem fi = (FileItem)e.AddedItems[0];
                Model.I.Files.SelectedFile = fi;
            }
        }

        private void lstFavorites_DoubleTap(object sender, GestureEventArgs e)
        {
            FolderItem fi = lstFavorites.SelectedItem as FolderItem;
            if (lstFavorites.SelectedItem != null)
            {
                // Favorites open in the files view, at panorama index 2.
                Model.I.Folders.SwitchToFiles(fi, 2);
            }
        }

        private void miFilter_Click(object sender, EventArgs e)
        {
            try
            {
                // Toggles the filter box. When the box is shown it takes focus, so the user can
                // type straight away.
                txFilter.Visibility = txFilter.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                if (txFilter.Visibility == Visibility.Visible)
                {
                    txFilter.Focus();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void txFilter_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Leaving the box applies its text as the file filter and shows it in the header;
                // for example, "jpg" gives "Files (filter 'jpg')". Empty text restores the plain
                // "Files" header.
                txFilter.Visibility = Visibility.Collapsed;
                Model.I.Files.Filter = txFilter.Text;
                piFiles.Header = "Files" + (Model.I.Files.Filter != "" ? " (filter '" + Model.I.Files.Filter + "')" : "");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void txFilter_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Pressing Enter moves focus to the page, so the box loses focus and the filter is
                // applied.
                this.Focus();
            }
        }

        private void CheckBox_Tap(object sender, GestureEventArgs e)
        {
            // Marking the tap as handled stops the routed tap event from bubbling to the elements
            // that contain the check box.
            e.Handled = true;                
        }

        private void miPhoSettings_Click(object sender, EventArgs e)
        {
            SystemX.Launch(Apps.PhoneSettings, "");
        }
        
        private void miRefresh_Click(object sender, EventArgs e)
        {
            // Reloads both the folder list and the file list.
            Model.I.Folders.RefreshFolders();
            Model.I.Files.Refresh();
        }

        private void miRestart_Click(object sender, EventArgs e)
        {
            // Reboots only after the user confirms with OK.
            if (MessageBox.Show("Really ?", "Restart device", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                SystemX.ExitWindowsEx(enExitWindowsEx.EWX_REBOOT);
        }

        private void myPanorama_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            base.SetSelectedPanoramaIndex(myPanorama.SelectedIndex);
        }

        private void miStorageInfo_Click(object sender, EventArgs e)
        {
            StorageInfo.Show();
        }

        private void miShowPopup_Click(object sender, EventArgs e)
        {
            // Model chooses which popup to show from the current panorama index.
            Model.I.ShowPopup();
        }

        private void miPhoManager_Click(object sender, EventArgs e)
        {
            wPhoCommon.wPhoManagerOpen();
        }

        private void miPhoStatus_Click(object sender, EventArgs e)
        {
            wPhoCommon.wPhoStatusOpen();
        }

        private void btOpen_Tap(object sender, GestureEventArgs e)
        {
            Model.I.Files.OpenSelected();
        }
    }
}
