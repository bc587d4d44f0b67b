/*
 * Lists the entries matching a pattern through FindFirstFile and FindNextFile, and keeps each
 * entry's converted find data. GetDirectories narrows that list to folders and attaches each
 * folder's full path. Exists uses FileX.GetFileAttributes to check that a path is a folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using dorriVan;
using WindowsPhone.Native;

namespace wxNativeCOM
{
    public class DirectoryX
    {
        public WIN32_FIND_DATA RAW { get; private set; }

        /// <summary>
        /// Files and folders matching a pattern such as "\My Documents\*.*" (empty when none or the folder is missing).
        /// </summary>
        public static List<DirectoryX> GetFilesAndFolders(string pattern)
        {
            var items = new List<DirectoryX>();
            FindData fd;
            IntPtr handle = CoreDll.FindFirstFile(pattern, out fd);
            if (handle == CoreDll.INVALID_HANDLE_VALUE)
            {
                // ERROR_FILE_NOT_FOUND here means nothing matched: an empty list, not a failure
                FileX.ErrorCode = CoreDll.GetLastError() == 2 ? 0 : CoreDll.GetLastError();
                return items;
            }
            FileX.ErrorCode = 0;
            // The loop is a do-while because FindFirstFile has already filled fd with the first
            // match.
            do
            {
                items.Add(new DirectoryX { RAW = FileX.ToFindData(fd) });
            }
            while (CoreDll.FindNextFile(handle, out fd));
            // The handle is closed once FindNextFile returns false, which ends the loop.
            CoreDll.FindClose(handle);
            return items;
        }

        public static DirectoryItem[] GetDirectories(string path)
        {
            // For example, "\My Documents" becomes the pattern "\My Documents\*"; only entries
            // with the Directory bit set are kept.
            return GetFilesAndFolders(FileX.Combine(path, "*"))
                .Where(d => (d.RAW.dwFileAttributes & FileAttributes.Directory) == FileAttributes.Directory)
                .Select(d => new DirectoryItem(FileX.Combine(path, d.RAW.cFileName), d.RAW))
                .ToArray();
        }

        public static bool Exists(string path)
        {
            var data = new WIN32_FILE_ATTRIBUTE_DATA();
            // Returns false when the attributes can't be read (ErrorCode is then set) or when the
            // path names a file.
            return FileX.GetFileAttributes(path, GET_FILEEX_INFO_LEVELS.GetFileExInfoStandard, ref data)
                && (data.dwFileAttributes & FileAttributes.Directory) == FileAttributes.Directory;
        }
    }
}
