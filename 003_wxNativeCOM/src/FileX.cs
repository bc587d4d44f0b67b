/*
 * Wraps CoreDll file calls so that each returns a bool and records any failure code in the static
 * ErrorCode. Because ErrorCode is shared, it must be read right after the call in question, since
 * the next call overwrites it. Native FindData is converted to WIN32_FIND_DATA for callers. The
 * class also builds the folder paths of installed apps and joins or splits phone paths.
 */
using System;
using System.IO;
using dorriVan;
using WindowsPhone.Native;

namespace wxNativeCOM
{
    public class FileX
    {
        #region ErrorCode
        /// <summary>
        /// Win32 code of the last call that failed (0 after a call that worked).
        /// </summary>
        public static int ErrorCode { get; internal set; }

        /// <summary>
        /// Every wrapper goes through this method. It sets ErrorCode to 0 on success and takes
        /// GetLastError only on failure, reading it right after the native call.
        /// </summary>
        internal static bool Result(bool success)
        {
            ErrorCode = success ? 0 : CoreDll.GetLastError();
            return success;
        }
        #endregion

        #region Files and folders
        public static bool ShellExecute(string fileName, string parameters)
        {
            return Result(CoreDll.ShellExecuteEx(fileName, parameters));
        }

        public static bool Delete(string path, bool isDirectory)
        {
            return Result(isDirectory ? CoreDll.RemoveDirectory(path) : CoreDll.DeleteFile(path));
        }

        public static bool Move(string sourcePath, string destinationPath)
        {
            return Result(CoreDll.MoveFile(sourcePath, destinationPath));
        }

        public static bool CreateDirectory(string path)
        {
            return Result(CoreDll.CreateDirectory(path, IntPtr.Zero));
        }

        public static bool RenameDirectory(string oldPath, string newPath)
        {
            // If Exists failed while reading attributes, ErrorCode already holds that failure. If
            // the path is a file, ErrorCode is still 0, so a nonzero code is set to make the
            // failure visible.
            if (!DirectoryX.Exists(oldPath))
            {
                if (ErrorCode == 0)
                    ErrorCode = 267;
                return false;
            }
            return Move(oldPath, newPath);
        }

        public static bool GetFileAttributes(string fileName, GET_FILEEX_INFO_LEVELS infoLevel, ref WIN32_FILE_ATTRIBUTE_DATA fileData)
        {
            // Only the standard info level is handled; any other level fails with ErrorCode set
            // and no native call.
            if (infoLevel != GET_FILEEX_INFO_LEVELS.GetFileExInfoStandard)
            {
                ErrorCode = 87;
                return false;
            }
            FindData fd;
            if (!Result(CoreDll.GetFileAttributesEx(fileName, out fd)))
                return false;
            // Attributes and times pass through ToFindData, while the two size fields are copied
            // straight from the native struct.
            WIN32_FIND_DATA raw = ToFindData(fd);
            fileData.dwFileAttributes = raw.dwFileAttributes;
            fileData.ftCreationTime = raw.ftCreationTime;
            fileData.ftLastAccessTime = raw.ftLastAccessTime;
            fileData.ftLastWriteTime = raw.ftLastWriteTime;
            fileData.nFileSizeHigh = fd.nFileSizeHigh;
            fileData.nFileSizeLow = fd.nFileSizeLow;
            return true;
        }

        public static bool GetFindData(string fileName, ref WIN32_FIND_DATA findData)
        {
            FindData fd;
            IntPtr handle = CoreDll.FindFirstFile(fileName, out fd);
            // Only the first match is read, and the handle is closed before the data is returned.
            if (!Result(handle != CoreDll.INVALID_HANDLE_VALUE))
                return false;
            CoreDll.FindClose(handle);
            findData = ToFindData(fd);
            return true;
        }

        public static bool SetFileAttributes(string fileName, FileAttributes attributes)
        {
            return Result(CoreDll.SetFileAttributes(fileName, (uint)attributes));
        }
        #endregion

        #region Phone folders
        /// <summary>
        /// Isolated store of an installed app.
        /// </summary>
        public static string GetISDataPath(Guid productId)
        {
            // For example, Apps.PhoneSettings gives
            // "\Applications\Data\4a84c900-6abe-4a53-8a1a-91daccbad707\Data\IsolatedStore"; the
            // "D" format is hyphenated with no braces.
            return "\\Applications\\Data\\" + productId.ToString("D") + "\\Data\\IsolatedStore";
        }

        /// <summary>
        /// Install folder of an installed app.
        /// </summary>
        public static string GetInstallPath(Guid productId)
        {
            return "\\Applications\\Install\\" + productId.ToString("D") + "\\Install";
        }

        /// <summary>
        /// Free and total space of the device's storage.
        /// </summary>
        public static bool GetDiskFreeSpaceEx(ref StorageInfo storageInfo)
        {
            ulong free, total, totalFree;
            // The query covers the root "\"; the third value, totalFree, is read but not stored.
            if (!Result(CoreDll.GetDiskFreeSpaceEx("\\", out free, out total, out totalFree)))
                return false;
            storageInfo.FreeBytesAvailable = free;
            storageInfo.TotalNumberOfBytes = total;
            return true;
        }
        #endregion

        #region Helpers
        internal static WIN32_FIND_DATA ToFindData(FindData fd)
        {
            // cAlternateFileName is always empty, because the native data supplies no short name
            // here.
            return new WIN32_FIND_DATA
            {
                dwFileAttributes = (FileAttributes)fd.dwFileAttributes,
                ftCreationTime = ToFileTime(fd.ftCreationTime),
                ftLastAccessTime = ToFileTime(fd.ftLastAccessTime),
                ftLastWriteTime = ToFileTime(fd.ftLastWriteTime),
                nFileSizeHigh = (int)fd.nFileSizeHigh,
                nFileSizeLow = (int)fd.nFileSizeLow,
                cFileName = fd.cFileName,
                cAlternateFileName = ""
            };
        }

        static FILETIME ToFileTime(long fileTime)
        {
            // The low half comes from truncating the value and the high half from shifting it
            // right 32 bits; for example, 0x0000000100000005 gives low 5 and high 1.
            return new FILETIME { dwLowDateTime = (uint)fileTime, dwHighDateTime = (uint)(fileTime >> 32) };
        }

        /// <summary>
        /// Last part of a phone path.
        /// </summary>
        internal static string GetName(string path)
        {
            // For example, "\My Documents\Music\" is trimmed to "\My Documents\Music" and yields
            // "Music". A path with no separator gives index -1 + 1 = 0, so the whole string is
            // returned.
            string p = path.TrimEnd('\\', '/');
            return p.Substring(p.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        }

        internal static string Combine(string folder, string name)
        {
            // Trimming ensures exactly one backslash at the join: "\My Documents\" plus "*" gives
            // "\My Documents\*", and both "" and "\" give "\*".
            return folder.TrimEnd('\\', '/') + "\\" + name;
        }
        #endregion
    }
}
