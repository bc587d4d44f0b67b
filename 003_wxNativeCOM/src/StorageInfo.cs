/*
 * Holds the free and total byte counts that FileX.GetDiskFreeSpaceEx fills by ref, and shows them
 * in a message box with the free share as a percentage. A failed query shows the system's text for
 * FileX.ErrorCode instead. Exceptions go to the logger, not to the caller.
 */
using System;
using System.Windows;
using dorriVan;

namespace wxNativeCOM
{
    public struct StorageInfo
    {
        public ulong FreeBytesAvailable;
        public ulong TotalNumberOfBytes;

        public double FreePercentage
        {
            // A total of 0 gives 0 instead of dividing by zero; 25 free of 200 gives 12.5.
            get { return TotalNumberOfBytes == 0 ? 0 : FreeBytesAvailable * 100.0 / TotalNumberOfBytes; }
        }

        /// <summary>
        /// Shows the free and total space of the device.
        /// </summary>
        public static void Show()
        {
            try
            {
                StorageInfo s = default(StorageInfo);
                if (FileX.GetDiskFreeSpaceEx(ref s))
                    MessageBox.Show("Free: " + Storage.GetSizeAsString((long)s.FreeBytesAvailable, " ") + " (" + s.FreePercentage.ToString("0.#") + " %)"
                        + Environment.NewLine + "Total: " + Storage.GetSizeAsString((long)s.TotalNumberOfBytes, " "), "Storage info", MessageBoxButton.OK);
                else
                    MessageBox.Show(SystemX.GetErrorMessage(FileX.ErrorCode));
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }
        }
    }
}
