/*
 * A folder-browsing control that shows the current path as a row of clickable segment buttons
 * above a folder list. Whenever the CurrentPath dependency property changes, Refresh rebuilds the
 * button row from Model.I.Folders.CurrentPath and then raises PathChanged. Clicking a segment,
 * opening a folder from lbDirs, or going back all write the new path to the model instead of to
 * the control. Dragging the button row switches off hit testing on an enclosing Panorama, and a
 * touch-up on the row switches it back on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Resources;
using Microsoft.Phone.Controls;
using System.IO;
using dorriVan;



namespace wPhoExplorer
{
    //DependencyPropertie Object setzen.
    public partial class wpcTreeItem : UserControl
    {

        /// <summary>
        /// Registered with only a change callback, so assigning the value it already holds does not
        /// trigger a rebuild.
        /// </summary>
        public static readonly DependencyProperty CurrentPathProperty =
            DependencyProperty.Register("CurrentPath", typeof(string), typeof(wpcTreeItem), new PropertyMetadata(
                    new PropertyChangedCallback(OnPathChanged)));

        public wpcTreeItem()
        {
            InitializeComponent();

            // Touches are followed while the control is on the page shown.
            Loaded += delegate { Touch.FrameReported += new TouchFrameEventHandler(Touch_FrameReported); };
            // Removal works because delegates with the same target and method compare equal, which
            // pairs it with the Loaded subscription.
            Unloaded += delegate { Touch.FrameReported -= new TouchFrameEventHandler(Touch_FrameReported); };
        }

        public string CurrentPath
        {
            get
            {
                return (string)GetValue(CurrentPathProperty);
            }
            set
            {
                SetValue(CurrentPathProperty, value);
            }
        }
        //Wird der Pfad verändert, wird diese Methode aufgerufen.
        private static void OnPathChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            wpcTreeItem c = obj as wpcTreeItem;
            // Refresh reads the model path, not args.NewValue, so the model must already hold the
            // new path when this property changes.
            c.Refresh();
        }

        void Touch_FrameReported(object sender, TouchFrameEventArgs e)
        {
            try
            {
                // Only a touch-up over plPath undoes plPath_ManipulationStarted, and any exception
                // while reading the touch point is swallowed.
                if (e.GetPrimaryTouchPoint(plPath) != null && e.GetPrimaryTouchPoint(plPath).Action == TouchAction.Up)
                {
                    HitTestVisible(true);
                }
            }
            catch
            { 
            
            }
            return;
        }


        void bt_Click(object sender, RoutedEventArgs e)
        {
            Model.I.Folders.SelectedFolder = null;//Selection löschen
            MUI_Button bt = sender as MUI_Button;
            // DataContext holds the prefix up to this segment, e.g. "\Data\", and trimming gives
            // "\Data" as the new model path.
            string sPath = bt.DataContext.ToString().TrimEnd('\\');
            Model.I.Folders.CurrentPath = sPath;
        }
        //Refresh
        public void Refresh()
        {
            // The buttons are rebuilt before PathChanged is raised, so handlers see the finished
            // row.
            RefreshFolderPath();
            OnPathChanged();
        }


        private void RefreshFolderPath()
        {
            // Resets the tap tracker, so the first tap in a new listing only selects a folder.
            selIndex = -1;
            plPath.Children.Clear();//Anzeige löschen
            //Wenn der Path länger als 1 ist
            if (Model.I.Folders.CurrentPath.Length > 1)
            {
                //Arry bilden
                string[] sStrings = Model.I.Folders.CurrentPath.Split('\\');
                if (sStrings.Length > 1)
                {
                    plPath.Children.Clear();//Anzeige löschen
                    string sPathTmp = "";
                    // The last segment gets no button: "\Data\Music" splits into "", "Data" and
                    // "Music", giving buttons "\" and "Data\" with DataContext "\" and "\Data\".
                    for (int i = 0; i < sStrings.Length - 1; i++)
                    {
                        string sH = sStrings[i];
                        MUI_Button bt = new MUI_Button()
                        {
                            Content = sH + "\\",
                        };
                        bt.Click += new RoutedEventHandler(bt_Click);
                        // Content is the segment plus a backslash, so sPathTmp grows into the full
                        // prefix through this segment.
                        sPathTmp += bt.Content;
                        bt.Tag = this;
                        bt.DataContext = sPathTmp;
                        plPath.Children.Add(bt);
                    }
                }
            }
        }


        private void lbDirs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnSelectedFolderChanged();
        }

        int selIndex = -1;
        /// <summary>
        /// The first tap on an item only records its index, and a second tap on the same index
        /// opens it. Example: tap item 2 sets selIndex to 2; tap item 2 again opens it.
        /// </summary>
        private void wListBoxItemPopup_Tap_1(object sender, GestureEventArgs e)
        {
            if (lbDirs.SelectedItem != null)
            {
                if (selIndex != lbDirs.SelectedIndex)
                {
                    selIndex = lbDirs.SelectedIndex;
                    return;
                }
                e.Handled = true;
                lbDirs_DoubleTap(sender, e);
            }
        }
        //Wechsel in dem markierten Folder.
        private void lbDirs_DoubleTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (SelectedFolder != null)
            {
                // Avoids a doubled separator: at "\" it gives "\Music", and at "\Data" it gives
                // "\Data\Music".
                Model.I.Folders.CurrentPath += Model.I.Folders.CurrentPath == "\\" ? SelectedFolder.Name : "\\" + SelectedFolder.Name;
            }
        }
        //Folderback button click
        private void btBack_Click(object sender, RoutedEventArgs e)
        {
            BackFolder();
        }
        //Gehe zurück
        public void BackFolder()
        {
            Model.I.Folders.SelectedFolder = null;//Selection löschen
            lbDirs.SelectedIndex = -1;
            string path = Model.I.Folders.CurrentPath;
            // A trailing backslash is dropped before cutting at the last one: "\Data\Music\"
            // becomes "\Data". "\Data" becomes "", which the next step turns into "\", and "\"
            // itself stays unchanged.
            if (path.Length > 1)
            {
                if (path[path.Length - 1] == '\\')
                {
                    path = path.Substring(0, path.Length - 1);
                }
                path = path.Substring(0, path.LastIndexOf('\\'));
            }
            if (path == "")
            {
                path = "\\";
            }
            Model.I.Folders.CurrentPath = path;
        }
        //Event raised wenn SelectFolder changed
        protected virtual void OnSelectedFolderChanged()
        {
            if (this.SelectedFolderChanged != null)
            {
                this.SelectedFolderChanged(this, new EventArgs());
            }
        }
        /// <summary>
        /// Raised on each lbDirs selection change, including the clearing done in BackFolder.
        /// </summary>
        public event EventHandler SelectedFolderChanged;
        //Event raised wenn Pfad changed
        protected virtual void OnPathChanged()
        {
            if (this.PathChanged != null)
            {
                this.PathChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raised after each Refresh, once the button row has been rebuilt.
        /// </summary>
        public event EventHandler PathChanged;
        //Gibt den selectedten Folder zurück
        public FolderItem SelectedFolder
        {
            get
            {
                // If the selected item is not a FolderItem, the failed cast yields null instead of
                // throwing.
                try
                {
                    return (FolderItem)lbDirs.SelectedItem;
                }
                catch
                {
                    return null;
                }
            }
        }



        private void lbDirs_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Press-and-hold selects the item under the finger, found by walking up from the
            // touched element, so SelectedFolder reflects the held item.
            ListBoxItem item = ControlFinder.FindParent<ListBoxItem>(e.OriginalSource as UIElement);
            if (item != null) item.IsSelected = true;
        }


        private void HitTestVisible(bool flag)
        {
            // Walks up the visual tree, and nothing changes when the control sits outside a
            // Panorama.
            Panorama panorama = ControlFinder.FindParent<Panorama>(this);

            if (panorama != null)
            {
                panorama.IsHitTestVisible = flag;
                
            }
        }

        private void plPath_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            // The Panorama ignores input while the button row is dragged, until
            // Touch_FrameReported sees the touch-up.
            HitTestVisible(false);
        }

        private void bt_Tap(object sender, GestureEventArgs e)
        {
            // Marking the tap handled keeps parent Tap handlers from also reacting, and navigation
            // happens in bt_Click.
            e.Handled = true;
        }
  

  
    }
}
