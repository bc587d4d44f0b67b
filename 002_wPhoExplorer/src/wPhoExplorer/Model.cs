/*
 * Holds the single shared Model that the page binds to, with one model each for folders, files,
 * favorites and installed applications, all built with the same ActionWorkers. It links the folder
 * and file views by listening to FolderModel's change notifications and copying the chosen path
 * into FilesModel. It also sends the popup command to the model of the current panorama page.
 */
using System.ComponentModel;
using Localization;
using dorriVan;
using wxNativeCOM;

namespace wPhoExplorer
{
    public class Model : NotifyPropertyChanged
    {
        public int SelectedPanoramaIndex
        {
            // The index is kept in wLogger.I.Settings rather than in a field of this class.
            get { return wLogger.I.Settings.SelectedPageIndex; }
            set
            {
                wLogger.I.Settings.SelectedPageIndex = value;
                OnPropertyChanged("SelectedPanoramaIndex");
            }
        }
        void Folders_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedFolder")
            {
                // With no selected folder, the files view shows the current folder itself.
                Files.CurrentPath = Folders.SelectedFolder == null ? Folders.CurrentPath : Folders.SelectedFolder.FullPath;
            }
            if (e.PropertyName == "CurrentPath")
            {
                Files.CurrentPath = Folders.CurrentPath;
            }
        }

        #region Singleton

        /// <summary>
        /// Static field initializers run before the static constructor body, so AW already exists
        /// when the singleton is built.
        /// </summary>
        static ActionWorkers AW = new ActionWorkers();

        static Model()
        {
            I = new Model(AW);
        }

        public Model(ActionWorkers acWorker)
        {
            Folders = new FolderModel(acWorker);
            Folders.PropertyChanged += new PropertyChangedEventHandler(Folders_PropertyChanged);
            Files = new FilesModel(acWorker);
            Favorites = new FavoritesModelSTG(acWorker);
            Installed = new InstalledExModel(acWorker);
        }

        public static Model I
        {
            get;
            private set;
        }
        #endregion


        public FolderModel Folders { get; private set; }
        public FilesModel Files { get; private set; }
        public FavoritesModelSTG Favorites { get; private set; }
        public InstalledExModel Installed { get; private set; }

        internal void ShowPopup()
        {
            // Index 0 is favorites, 1 is folders, 2 is files and 3 is installed; any other index
            // shows no popup.
            if (SelectedPanoramaIndex == 0)
            {
                Favorites.ShowPopup(null);
            }
            if (SelectedPanoramaIndex == 1)
            {
                Folders.ShowPopup(null);
            }
            if (SelectedPanoramaIndex == 2)
            {
                Files.ShowPopup(null);
            }
            if (SelectedPanoramaIndex == 3)
            {
                Installed.ShowPopup(null);
            }
        }
    }
}
