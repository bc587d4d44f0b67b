/*
 * Shows the name, size, timestamps and attribute flags of a folder or file, and writes flag
 * changes back as soon as a check box is clicked. OnNavigatedTo stores the query-string "type",
 * and ReadAttributes and WriteAttributes use it to choose Model.I.Folders.SelectedFolder.FullPath
 * for "dir" and Model.I.Files.SelectedFile.FullFileName otherwise. Reading merges two native
 * queries into one WIN32_FIND_DATA, then fills the text blocks and check boxes from it. Writing
 * builds a new flag mask from the check boxes, applies it and reads the item back. The type field
 * must be set before any read or write.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

using System.Windows.Controls.Primitives;

namespace wPhoExplorer.View
{
    public partial class pgProperties : PhoneApplicationPage
    {
        /// <summary>
        /// Holds "dir" for a folder; any other value is treated as a file.
        /// </summary>
        string type;
        public pgProperties()
        {
            InitializeComponent();
        }
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // The QueryString indexer throws if the "type" key is absent from the navigation URI.
            type = NavigationContext.QueryString["type"];
            ReadAttributes();

        }

        private void ReadAttributes()
        {
            if (type == "dir")
                ReadFileAttributes(Model.I.Folders.SelectedFolder.FullPath);
            else
                ReadFileAttributes(Model.I.Files.SelectedFile.FullFileName);
        }
        private void WriteAttributes()
        {
            if (type == "dir")
                WriteFileAttributes(Model.I.Folders.SelectedFolder.FullPath);
            else
                WriteFileAttributes(Model.I.Files.SelectedFile.FullFileName);
        }
        private void ReadFileAttributes(string fileName)
        {
            dorriVan.WIN32_FILE_ATTRIBUTE_DATA fileAttr=new dorriVan.WIN32_FILE_ATTRIBUTE_DATA();
            bool success = wxNativeCOM.FileX.GetFileAttributes(fileName, dorriVan.GET_FILEEX_INFO_LEVELS.GetFileExInfoStandard, ref fileAttr);
            // A failed query only shows the error code, and the method still goes on to fill the
            // page.
            if (!success)
            {
                MessageBox.Show(wxNativeCOM.FileX.ErrorCode.ToString());
            }
            dorriVan.WIN32_FIND_DATA findData = new dorriVan.WIN32_FIND_DATA();
            // The find data is used for cFileName, while its attributes, times and sizes are
            // replaced below by those from GetFileAttributes.
            wxNativeCOM.FileX.GetFindData(fileName, ref findData);
            
            findData.dwFileAttributes = fileAttr.dwFileAttributes;
            findData.ftCreationTime = fileAttr.ftCreationTime;
            findData.ftLastAccessTime = fileAttr.ftLastAccessTime;
            findData.ftLastWriteTime = fileAttr.ftLastWriteTime;
            // The size halves are cast to Int32 to match the WIN32_FIND_DATA fields.
            findData.nFileSizeHigh = (Int32)fileAttr.nFileSizeHigh;
            findData.nFileSizeLow = (Int32)fileAttr.nFileSizeLow;

            txFile.Text = (type=="dir"? "Directory: " : "File: ") +  findData.cFileName;
            txSize.Text = "Size: " + dorriVan.Storage.GetSizeAsString(dorriVan.FileXHelper.GetFileSize(findData), " ");;
            // Each time is converted twice, giving text in the form "Created: <short date> - <long
            // time>".
            txCreated.Text ="Created: " +  dorriVan.FileXHelper.GetDateTime(findData.ftCreationTime).ToShortDateString()+ " - " +dorriVan.FileXHelper.GetDateTime(findData.ftCreationTime).ToLongTimeString() ;
            txLastAccess.Text = "Last access: "+ dorriVan.FileXHelper.GetDateTime(findData.ftLastAccessTime).ToShortDateString()+ " - " +dorriVan.FileXHelper.GetDateTime(findData.ftLastAccessTime).ToLongTimeString();
            txLastWrite.Text = "Last write: "+ dorriVan.FileXHelper.GetDateTime(findData.ftLastWriteTime).ToShortDateString()+ " - " + dorriVan.FileXHelper.GetDateTime(findData.ftLastWriteTime).ToLongTimeString(); ;
            // Each box is ticked only when its own bit is set in the mask.
            cxNormal.IsChecked = (findData.dwFileAttributes & System.IO.FileAttributes.Normal) == System.IO.FileAttributes.Normal;
            cxArchive.IsChecked = (findData.dwFileAttributes & System.IO.FileAttributes.Archive) == System.IO.FileAttributes.Archive;
            cxHidden.IsChecked = (findData.dwFileAttributes & System.IO.FileAttributes.Hidden) == System.IO.FileAttributes.Hidden;
            cxReadonly.IsChecked = (findData.dwFileAttributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly;
            cxSystem.IsChecked = (findData.dwFileAttributes & System.IO.FileAttributes.System) == System.IO.FileAttributes.System;
            cxTemporary.IsChecked = (findData.dwFileAttributes & System.IO.FileAttributes.Temporary) == System.IO.FileAttributes.Temporary;


        }

        private bool WriteFileAttributes(string fileName)
        {
              bool success=false;
            try
            {

                
                dorriVan.WIN32_FIND_DATA findData = new dorriVan.WIN32_FIND_DATA();
                wxNativeCOM.FileX.GetFindData(fileName, ref findData);
                // Starting from the current mask keeps the bits of flags that have no check box,
                // such as Directory.
                System.IO.FileAttributes attr= findData.dwFileAttributes;
                                    
                attr = cxArchive.IsChecked==true? attr |   System.IO.FileAttributes.Archive: attr  & (~System.IO.FileAttributes.Archive);
                attr = cxHidden.IsChecked==true? attr |  System.IO.FileAttributes.Hidden: attr  & (~System.IO.FileAttributes.Hidden);
                attr = cxReadonly.IsChecked == true ? attr | System.IO.FileAttributes.ReadOnly : attr & (~System.IO.FileAttributes.ReadOnly);
                attr = cxSystem.IsChecked == true ? attr | System.IO.FileAttributes.System : attr & (~System.IO.FileAttributes.System);
                attr = cxTemporary.IsChecked == true ? attr | System.IO.FileAttributes.Temporary : attr & (~System.IO.FileAttributes.Temporary);
                // A ticked Normal box replaces the whole mask with Normal alone, so Archive|Hidden
                // becomes just Normal, while an unticked box only clears the Normal bit.
                attr = cxNormal.IsChecked == true ? System.IO.FileAttributes.Normal : attr & (~System.IO.FileAttributes.Normal);
              
               success = wxNativeCOM.FileX.SetFileAttributes(fileName, attr);
              
              if (!success)
              {
                  // The error code is shown in hex.
                  MessageBox.Show("Set attribute problem (" + string.Format("{0:X}", wxNativeCOM.FileX.ErrorCode) + ")");
              }
              // Reading back makes the boxes show the flags that actually took effect.
              ReadFileAttributes(fileName);
              return success;
            }
            catch(Exception ex)
            {
                // The exception is logged and the method returns whatever success held when it was
                // thrown.
                dorriVan.wLogger.I.Exception = ex;
                return success;
            }
            

        }

        private void cx_Click(object sender, RoutedEventArgs e)
        {
            CheckBox b = (CheckBox)sender;
            // Any other box clears Normal first, so the mask is not reduced to Normal alone;
            // ticking Hidden on a Normal item then gives Normal|Hidden, which the Normal line
            // clears to Hidden.
            if(b.Name!="cxNormal")
                  cxNormal.IsChecked=false;

            WriteAttributes();
            // This reads the item a second time, after the read that WriteFileAttributes already
            // did.
            ReadAttributes();
        }
    }
}
