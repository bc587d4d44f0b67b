using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using dorriVan;
using WindowsPhone.Native;

namespace wxNativeCOM
{
    public class StorageX
    {
        /// <summary>
        /// Copies (or moves, when cut) files and folders into the folder dstPath. Stops at the first
        /// failure; its code stays in FileX.ErrorCode.
        /// </summary>
        public static bool CopyFiles(List<FileItem> files, string dstPath, bool cut)
        {
            return Logged(() => files.All(file => DirectoryX.Exists(file.FullFileName)
                ? CopyDir(file.FullFileName, dstPath, cut, false)
                : CopyFile(file.FullFileName, FileX.Combine(dstPath, FileX.GetName(file.FullFileName)), cut, false)));
        }

        /// <summary>
        /// Copies (or moves, when cut) the folder srcPath with all in it into the folder dstPath.
        /// With overwrite, an existing folder of that name takes the copy and its files are replaced.
        /// </summary>
        public static bool CopyDir(string srcPath, string dstPath, bool cut, bool overwrite)
        {
            return Logged(() =>
            {
                string target = FileX.Combine(dstPath, FileX.GetName(srcPath));
                if (target.StartsWith(srcPath.TrimEnd('\\', '/') + "\\", StringComparison.OrdinalIgnoreCase))
                {
                    FileX.ErrorCode = 5;
                    return false;
                }
                if (cut)
                    return FileX.Move(srcPath, target);
                if (!FileX.CreateDirectory(target) && !(overwrite && DirectoryX.Exists(target)))
                    return false;
                return DirectoryX.GetFilesAndFolders(FileX.Combine(srcPath, "*")).All(item => IsDirectory(item.RAW)
                    ? CopyDir(FileX.Combine(srcPath, item.RAW.cFileName), target, false, overwrite)
                    : CopyFile(FileX.Combine(srcPath, item.RAW.cFileName), FileX.Combine(target, item.RAW.cFileName), false, overwrite));
            });
        }

        /// <summary>
        /// Deletes a folder with all in it.
        /// </summary>
        public static bool RemoveDir(string path)
        {
            return Logged(() => DirectoryX.GetFilesAndFolders(FileX.Combine(path, "*")).All(item => IsDirectory(item.RAW)
                    ? RemoveDir(FileX.Combine(path, item.RAW.cFileName))
                    : FileX.Delete(FileX.Combine(path, item.RAW.cFileName), false))
                && FileX.Delete(path, true));
        }

        #region Private
        static bool CopyFile(string srcPath, string dstPath, bool cut, bool overwrite)
        {
            return cut ? FileX.Move(srcPath, dstPath) : FileX.Result(CoreDll.CopyFile(srcPath, dstPath, !overwrite));
        }

        static bool IsDirectory(WIN32_FIND_DATA raw)
        {
            return (raw.dwFileAttributes & FileAttributes.Directory) == FileAttributes.Directory;
        }

        static bool Logged(Func<bool> work)
        {
            try
            {
                return work();
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                return false;
            }
        }
        #endregion
    }
}
