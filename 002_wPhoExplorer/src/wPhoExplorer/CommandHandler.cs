/*
 * Opens a file item through native shell execution, turning any exception into status bar text and
 * a false result, and orders extended file items by file name.
 */
using System;
using System.Diagnostics;
using System.Windows;

using wxNativeCOM;

namespace wPhoExplorer
{
    public class CommandHandler
    {
        public static bool Process(dorriVan.FileItem fileItem)
        {
            bool result;

            try
            {
                // The second argument is an empty string, and the call's result is passed straight
                // back.
                result = FileX.ShellExecute(fileItem.FullFileName, "");
            }
            catch (Exception ex)
            {
                dorriVan.wLogger.Instance.StatusBarText = ex.Message;
                result = false;
            }
            return result;
        }


    }

    public class FileItemComparer : System.Collections.Generic.IComparer<FileItemEx>
    {
        /// <summary>
        /// Uses the culture-sensitive string.CompareTo on FileName, so the order follows the
        /// current culture's rules.
        /// </summary>
        public int Compare(FileItemEx x, FileItemEx y)
        {
            return (x.FileName.CompareTo(y.FileName));
        }
    }


}
