/*
 * Shows a folder's contents in a list bound to the shared FilesModel, with the CurrentPath
 * dependency property as the single point of navigation. Any change to it, whether from the back
 * button, a path-bar button or a second tap on a folder, goes through the static callback. That
 * callback pushes the new path into FilesModel and calls Refresh, which resets tap tracking, calls
 * RefreshFolderPath and raises PathChanged. Opening takes two taps: the first selects an item and
 * the second, on the same index, opens it. FileItemEx extends the list's items with a cached,
 * theme-dependent icon and a one-line summary.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO;
using wxNativeCOM;
using dorriVan;

namespace wPhoExplorer
{
    public partial class FolderView : UserControl
    {
        /// <summary>
        /// The metadata callback runs only when the value actually changes, so assigning the same
        /// path does not reload; call Refresh directly for that.
        /// </summary>
        public static readonly DependencyProperty CurrentPathProperty = DependencyProperty.Register("CurrentPath", typeof(string), typeof(FolderView), new PropertyMetadata(OnPathChanged));

        public FolderView()
        {
            InitializeComponent();
            // List bindings read from the shared model instance rather than from this control.
            this.DataContext = FilesModel.Instance;
        }

        public void Refresh()
        {
            // Resetting the tracked index means the first tap after a reload only selects an item
            // and never opens one.
            lstContentSelectedIndex = -1;
            RefreshFolderPath();
            OnPathChanged();
        }

        /// <summary>
        /// Steps up one folder. Examples: "\Windows\System32\" is trimmed to "\Windows\System32"
        /// and cut to "\Windows". "\Windows" cuts at index 0 to "", which becomes "\". The root "\"
        /// has length 1, is left alone and is not reassigned.
        /// </summary>
        public void BackFolder()
        {
            this.lstContent.SelectedIndex = -1;
            string backPath = CurrentPath;

            if (CurrentPath.Length > 1)
            {
                if (backPath.Contains("\\"))
                {
                    backPath = backPath.TrimEnd('\\');

                    if (backPath.Contains("\\")) backPath = backPath.Substring(0, backPath.LastIndexOf('\\'));
                }

            }
            // An empty result from cutting at the leading backslash maps to the root.
            if (backPath == "") backPath = "\\";

            // Assigning only on a difference avoids a redundant set when already at the root.
            if (backPath != CurrentPath) CurrentPath = backPath;
        }


        public ItemCollection Items { get=>this.lstContent.Items;}
        /// <summary>
        /// Null when nothing is selected or the selection is not a FileItemEx.
        /// </summary>
        public FileItemEx SelectedItem { get => this.lstContent.SelectedItem as FileItemEx;}

        public string CurrentPath
        {
            get { return (string)GetValue(CurrentPathProperty); }
            set { SetValue(CurrentPathProperty, value); }
        }

        public event EventHandler PathChanged;
        protected virtual void OnPathChanged() { if (this.PathChanged != null) this.PathChanged(this, new EventArgs()); }

        /// <summary>
        /// The model's path is set before Refresh, so PathChanged subscribers already find the new
        /// path in FilesModel.Instance.
        /// </summary>
        private static void OnPathChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FolderView ctrl = obj as FolderView;

            FilesModel.Instance.CurrentPath = (string)args.NewValue;

            ctrl.Refresh();
        }

        /// <summary>
        /// Returns the selection only when it is a directory, and null otherwise. Any exception
        /// while reading the selection also yields null.
        /// </summary>
        public FileItemEx SelectedFolder
        {
            get
            {
                try
                {
                    FileItemEx fileItem = this.lstContent.SelectedItem as FileItemEx;

                    if (fileItem != null && fileItem.IsDirectory) return fileItem;
                }
                catch { }
                return null;
            }

        }

        public event EventHandler SelectedFolderChanged;
        protected virtual void OnSelectedFolderChanged() { if (this.SelectedFolderChanged != null) this.SelectedFolderChanged(this, new EventArgs()); }


        /// <summary>
        /// The button's DataContext is the path of one segment, and its Tag holds the owning
        /// FolderView. The trailing backslash is trimmed, so "\Windows\" navigates to "\Windows".
        /// </summary>
        private void pathStackBarItem_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null) return;

            var path = button.DataContext.ToString().TrimEnd('\\');
            var owner = button.Tag as FolderView;

            owner.CurrentPath = path;
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            BackFolder();
        }

        /// <summary>
        /// Example: the first tap on index 3 finds -1, which differs, so it records 3. A second tap
        /// on index 3 matches and opens the item: a directory becomes the new CurrentPath, and a
        /// file is shell-executed with its result ignored.
        /// </summary>
        private void lstContent_Tap(object sender, GestureEventArgs e)
        {
            if (this.lstContent.SelectedItem == null) return;
            var c = e.OriginalSource;

            // Taps whose original source is a Grid end here and neither record the index nor open
            // the item.
            if (c is Grid) return;

            if (lstContentSelectedIndex == this.lstContent.SelectedIndex)
            {
                if(SelectedItem.IsDirectory) CurrentPath = SelectedItem.FullFileName; else wxNativeCOM.FileX.ShellExecute(SelectedItem.FullFileName, "");
            }
            else
            {
                lstContentSelectedIndex = this.lstContent.SelectedIndex;
            }
        }


        /// <summary>
        /// Index of the last tapped item, used by the two-tap open; -1 means none.
        /// </summary>
        int lstContentSelectedIndex = -1;

        /// <summary>
        /// Walks up from the element under the finger to its ListBoxItem and selects it. A long
        /// press therefore selects too, which raises SelectionChanged.
        /// </summary>
        private void lstContent_Hold(object sender, GestureEventArgs e)
        {
            ListBoxItem listBoxItem = dorriVan.ControlFinder.FindParent<ListBoxItem>(e.OriginalSource as UIElement);

            if (listBoxItem != null)
            {
                listBoxItem.IsSelected = true;
            }

        }

        private void lstContent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a single-item selection is copied into the model; any other count stores null.
            if (e.AddedItems.Count == 1) FilesModel.Instance.SelectedItem = e.AddedItems[0] as FileItemEx; else FilesModel.Instance.SelectedItem = null;
        }


    }



    /// <summary>
    /// Adds list display members to FileItem; XmlInclude registers the base FileItem type with
    /// XmlSerializer.
    /// </summary>
    [System.Xml.Serialization.XmlInclude(typeof(dorriVan.FileItem))]
    public class FileItemEx : dorriVan.FileItem
    {
        private System.Windows.Media.Imaging.BitmapImage _icon;
        /// <summary>
        /// Directories get a folder image, and files get an image chosen by the lowercased text
        /// after the last dot. Both the URI and the image are built once per item, so an item keeps
        /// the theme it had at first access.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage Icon
        {
            get
            {
                if (IsDirectory)
                {
                    if (_icon == null) 
                    {
                        _icon = new System.Windows.Media.Imaging.BitmapImage(new Uri((FilesModel.IsLightTheme()) ? "/wPhoExplorer;component/Images/light/folder.png" : "/wPhoExplorer;component/Images/folder.png", UriKind.Relative));
                    }
                }
                else
                {
                    if(_iconUri == null)
                    {
                        var file = FullFileName;
                        System.Text.StringBuilder sb = new System.Text.StringBuilder(100);
                        if (FilesModel.IsLightTheme()) sb.Append("/wPhoExplorer;component/Images/light/"); else sb.Append("/wPhoExplorer;component/Images/");

                        bool found = true;
                        // Examples: "\Docs\Report.DOCX" gives "docx" and extDocument.png.
                        // "\Windows\README" has no dot and gets extUnknown.png, as does
                        // "\My.Folder\README", whose text after the last dot matches no case.
                        if (file.IndexOf('.') == -1) found = false;
                        else
                        {
                            switch (file.Substring(file.LastIndexOf('.') + 1).ToLower())
                            {
                                case ("exe7"):
                                case ("exe"):
                                    sb.Append("extApplication.png");
                                    break;
                                case ("xap"):
                                    sb.Append("extXap.png");
                                    break;
                                case ("dll"):
                                    sb.Append("extDll.png");
                                    break;
                                case ("mui"):
                                    sb.Append("extMui.png");
                                    break;
                                case ("jpg"):
                                case ("bmp"):
                                case ("tiff"):
                                case ("psd"):
                                case ("png"):
                                    sb.Append("extPicture.png");
                                    break;
                                case ("rar"):
                                case ("zip"):
                                    sb.Append("extArchieve.png");
                                    break;
                                case ("pdf"):
                                    sb.Append("extPdf.png");
                                    break;
                                case ("wmv"):
                                case ("mp4"):
                                    sb.Append("extVideo.png");
                                    break;
                                case ("wav"):
                                case ("wma"):
                                case ("mp3"):
                                    sb.Append("extMusic.png");
                                    break;
                                case ("dsm"):
                                    sb.Append("extDsm.png");
                                    break;
                                case ("reg"):
                                case ("rgu"):
                                    sb.Append("extReg.png");
                                    break;
                                case ("xlt"):
                                case ("xltx"):
                                case ("xls"):
                                case ("xlsx"):
                                case ("dot"):
                                case ("dotx"):
                                case ("doc"):
                                case ("docx"):
                                case ("txt"):
                                    sb.Append("extDocument.png");
                                    break;
                                case ("ppt"):
                                case ("pptx"):
                                    sb.Append("extPresentation.png");
                                    break;

                                default:
                                    found = false;
                                    break;
                            }
                        }
                        if (!found) sb.Append("extUnknown.png");
                        _iconUri = sb.ToString();
                    } 
                    // The image is built from the cached URI only on first access and then reused.
                    if (_icon == null) _icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(_iconUri, UriKind.Relative));
                } 
                return _icon;
            }
        }

        /// <summary>
        /// One letter per set attribute, in the fixed order A, H, R, S, M, E; for example, Archive
        /// plus ReadOnly gives "AR". No attributes gives an empty string.
        /// </summary>
        private string AttributesStringRepresentation
        {
            get
            {
                System.IO.FileAttributes fa = RAW.dwFileAttributes;

                System.Text.StringBuilder sb = new System.Text.StringBuilder(100);

                if ((fa & System.IO.FileAttributes.Archive) > 0) sb.Append("A");    // a
                if ((fa & System.IO.FileAttributes.Hidden) > 0) sb.Append("H");     // h
                if ((fa & System.IO.FileAttributes.ReadOnly) > 0) sb.Append("R");   // r
                if ((fa & System.IO.FileAttributes.System) > 0) sb.Append("S");     // s
                if ((fa & System.IO.FileAttributes.Device) > 0) sb.Append("M");     // m
                if ((fa & System.IO.FileAttributes.Encrypted) > 0) sb.Append("E");  // e

                return sb.ToString();
            }
        }


        private string _note = null;
        /// <summary>
        /// Directories return whatever was stored through the setter. Files ignore it and build
        /// "size, creation short date" and, when any attributes are set, ", " plus their letters.
        /// </summary>
        public string Note
        {
            get
            {
                if (IsDirectory)
                {
                    return _note;
                }
                else
                {
                    string attrList = AttributesStringRepresentation;
                    // The comma is added only for a non-empty list, so a file with no flags has no
                    // trailing separator.
                    if (attrList.Length > 0) attrList = ", " + attrList;
                    return FilesModel.GetFileSizeFriendlyString(dorriVan.FileXHelper.GetFileSize(this.RAW), false) + ", " + dorriVan.FileXHelper.GetDateTime(this.RAW.ftCreationTime).ToShortDateString() + attrList;
                }
            }
            set { _note = value; }
        }

        private bool _isDirectory = false;
        public bool IsDirectory { get => _isDirectory; set => _isDirectory = value; }

        /// <summary>
        /// Cached relative icon URI for files; null means it has not been computed yet.
        /// </summary>
        public string _iconUri = null;
    }
}
