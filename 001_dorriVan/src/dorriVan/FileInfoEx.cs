/*
 * Gathers isolated-storage file metadata into FileInfoEx, turns Win32 FILETIME values and split
 * size fields into .NET values, and builds FileItem entries whose Title follows the file name and
 * whose Note summarizes size, creation date and attributes.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;

namespace dorriVan
{
    public class FileInfoEx
    {
        public long Size { get; set; }
        public DateTimeOffset CreationTime { get; set; }
        public DateTimeOffset LastAccessTime { get; set; }
        public DateTimeOffset LastWriteTime { get; set; }

        /// <summary>
        /// Uses the shared Storage.I; the path goes to the store as given, not under
        /// Storage.RootDirectory.
        /// </summary>
        public FileInfoEx(string fileNameWithPath)
            : this(fileNameWithPath, Storage.I)
        {
        }

        public FileInfoEx(string fileNameWithPath, Storage stg)
        {
            CreationTime = stg.GetCreationTime(fileNameWithPath);
            LastAccessTime = stg.GetLastAccessTime(fileNameWithPath);
            LastWriteTime = stg.GetLastWriteTime(fileNameWithPath);
            // Size is -1 when the file cannot be opened.
            Size = stg.GetFileSize(fileNameWithPath);
        }
    }

    public static class FileXHelper
    {
        public static DateTime GetDateTime(this FILETIME ft)
        {
            try
            {
                // Joins the two 32-bit halves into one 64-bit count; a value outside DateTime's
                // range makes FromFileTime throw, which yields DateTime.MinValue.
                long longTime = ((((long)ft.dwHighDateTime) << 32) + ((long)ft.dwLowDateTime));
                return DateTime.FromFileTime(longTime);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        public static long GetFileSize(this WIN32_FILE_ATTRIBUTE_DATA fileData)
        {
            try
            {
                return ((((long)fileData.nFileSizeHigh) << 32) + ((long)fileData.nFileSizeLow));
            }
            catch
            {
                return 0;
            }
        }

        public static long GetFileSize(this WIN32_FIND_DATA fileData)
        {
            try
            {
                // The low half is an int, so it is cast through uint first: a low value of -1
                // becomes 4294967295 instead of subtracting one.
                return ((((long)fileData.nFileSizeHigh) << 32) + ((long)(uint)fileData.nFileSizeLow));
            }
            catch
            {
                return 0;
            }
        }
    }

    public class FileItem : ActionEntry
    {
        private string fullFileName;

        public FileItem()
        {
            Note = "";
        }

        public FileItem(WIN32_FIND_DATA RAW)
        {
            // Gives text like "1.5 KB, <short date>, Archive"; FullFileName is left unset here.
            Note = Storage.GetSizeAsString(RAW.GetFileSize(), " ") + ", " + RAW.ftCreationTime.GetDateTime().ToShortDateString() + ", " + RAW.dwFileAttributes;
        }

        public string FullFileName
        {
            get
            {
                return fullFileName;
            }
            set
            {
                fullFileName = value;
                // Title keeps only the name part: "folder\a.txt" gives "a.txt".
                Title = Path.GetFileName(FullFileName);
            }
        }

        public override string ToString()
        {
            return Title;
        }

    }

}
