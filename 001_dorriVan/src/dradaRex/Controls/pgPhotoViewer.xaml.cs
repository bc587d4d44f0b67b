/*
 * Shows one image in a web browser control through a temporary file in app storage. Show copies
 * the given stream into that file and then navigates to the viewer page. On arrival the page
 * points its browser at that file name. The file is deleted only when the page is left by going
 * back, so calling Show with null displays whatever the file still holds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using dorriVan;
using System.Windows.Navigation;
using System.IO;



namespace dradaRex.Controls
{
    public partial class pgPhotoViewer : dorriVan.wPage
    {
        public pgPhotoViewer()
            : base()
        {
            InitializeComponent();
        }

        public static void Show(Stream image) {
            if (image != null) {
                pgPhotoViewer.CopyImage(image);
            }
            dorriVan.wNavHelper.Navigate("dradaRex;component/Pages/pgPhotoViewer","",null);
        }

        //-----------------------------------------------------------------------//
        // Events
        //-----------------------------------------------------------------------//
        #region OnNavigatedTo and OnNavigatedFrom
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // The browser gets the bare file name, so it depends on the file that CopyImage wrote
            // under cTmpImage.
            dorriVan.Helper.Invoke(()=> this.webBrowser.Navigate(new Uri(cTmpImage, UriKind.RelativeOrAbsolute)), true, null);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            // Kept while the viewer stays on the back stack, to be shown again on return.
            if (e.NavigationMode == NavigationMode.Back) dorriVan.Storage.I.DeleteFile(cTmpImage);
        }
        #endregion


        public static System.IO.Stream imgStream {
            set;
            get;
        }

        private const string cTmpImage = "wPhotoVierTmp.jpg";
        public static void CopyImage(System.IO.Stream sourceStream)
        {
            try
            {
                if (sourceStream!= null) {
                    // Rewinding first makes the whole stream get copied even if it was already
                    // read. A stream that can't seek throws here, and the exception is logged.
                    sourceStream.Position = 0;
                    using (var reader = new BinaryReader(sourceStream))
                    {
                        // Reads the full length in one call. For example, a 2,048-byte stream
                        // yields a 2,048-byte array that is written to the file at once. Disposing
                        // the reader also closes sourceStream.
                        byte[] b = reader.ReadBytes((int)sourceStream.Length);
                        using (var output = new BinaryWriter(dorriVan.Storage.I.CreateFileStream(cTmpImage)))
                        {
                            output.Write(b);
                            output.Close();
                        }
                        reader.Close();
                    }
                }

            }
            catch (Exception ex) {
                dorriVan.wLogger.I.Exception = ex;
            }
        }
    }
}
