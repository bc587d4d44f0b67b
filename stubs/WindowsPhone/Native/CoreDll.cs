// Stands in for the Windows Phone platform: the device's native calls (kernel, shell, power and GDI
// entry points) that native code on the phone reaches through P/Invoke. The file calls work on the
// device root; a failing call returns false (or an invalid handle) and leaves a Win32 code for
// GetLastError, as the phone's calls do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using WindowsPhone.Host;

namespace WindowsPhone.Native
{
    /// <summary>What the file calls give for one item: attributes, FILETIMEs (UTC), size halves, name.</summary>
    public struct FindData
    {
        /// <summary>
        /// Times are plain FILETIME tick counts and the name a managed string, where the native
        /// WIN32_FIND_DATA holds FILETIME structs and a fixed character array.
        /// </summary>
        public uint dwFileAttributes;
        public long ftCreationTime;
        public long ftLastAccessTime;
        public long ftLastWriteTime;
        public uint nFileSizeHigh;
        public uint nFileSizeLow;
        public string cFileName;
    }

    public static class CoreDll
    {
        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        const int ERROR_FILE_NOT_FOUND = 2, ERROR_PATH_NOT_FOUND = 3, ERROR_ACCESS_DENIED = 5, ERROR_INVALID_HANDLE = 6,
            ERROR_NO_MORE_FILES = 18, ERROR_FILE_EXISTS = 80, ERROR_INVALID_NAME = 123, ERROR_DIR_NOT_EMPTY = 145,
            ERROR_ALREADY_EXISTS = 183, ERROR_DIRECTORY = 267, ERROR_MR_MID_NOT_FOUND = 317, ERROR_IO_DEVICE = 1117;

        /// <summary>
        /// Holds text for only these codes, while the system has text for far more, so any other
        /// code gives null and last error 317 here where the phone would return a message.
        /// </summary>
        static readonly Dictionary<int, string> messages = new Dictionary<int, string>
        {
            { 0, "The operation completed successfully." },
            { 1, "Incorrect function." },
            { ERROR_FILE_NOT_FOUND, "The system cannot find the file specified." },
            { ERROR_PATH_NOT_FOUND, "The system cannot find the path specified." },
            { ERROR_ACCESS_DENIED, "Access is denied." },
            { ERROR_INVALID_HANDLE, "The handle is invalid." },
            { ERROR_NO_MORE_FILES, "There are no more files." },
            { 32, "The process cannot access the file because it is being used by another process." },
            { ERROR_FILE_EXISTS, "The file exists." },
            { 87, "The parameter is incorrect." },
            { 112, "There is not enough space on the disk." },
            { ERROR_INVALID_NAME, "The filename, directory name, or volume label syntax is incorrect." },
            { ERROR_DIR_NOT_EMPTY, "The directory is not empty." },
            { ERROR_ALREADY_EXISTS, "Cannot create a file when that file already exists." },
            { 206, "The filename or extension is too long." },
            { ERROR_DIRECTORY, "The directory name is invalid." },
            { ERROR_IO_DEVICE, "The request could not be performed because of an I/O device error." },
        };

        [ThreadStatic]
        static int lastError;
        static readonly object gate = new object();
        static readonly Dictionary<IntPtr, Queue<FindData>> finds = new Dictionary<IntPtr, Queue<FindData>>();
        static readonly Dictionary<IntPtr, IntPtr> bitmaps = new Dictionary<IntPtr, IntPtr>();
        static long lastHandle = 0x1000;

        #region Errors
        public static int GetLastError()
        {
            return lastError;
        }

        /// <summary>The system's text for an error code, or null (last error 317) for a code it has no text for.</summary>
        public static string FormatMessage(int messageId)
        {
            // Takes only the code and returns the text itself, where the native FormatMessage
            // takes flags, a source, a buffer and arguments and returns the length it wrote.
            string text;
            if (messages.TryGetValue(messageId, out text))
            {
                lastError = 0;
                return text;
            }
            lastError = ERROR_MR_MID_NOT_FOUND;
            return null;
        }

        static bool Fail(int code)
        {
            lastError = code;
            return false;
        }

        static bool Done()
        {
            lastError = 0;
            return true;
        }

        static int CodeOf(Exception ex)
        {
            if (ex is UnauthorizedAccessException) return ERROR_ACCESS_DENIED;
            if (ex is FileNotFoundException) return ERROR_FILE_NOT_FOUND;
            if (ex is DirectoryNotFoundException) return ERROR_PATH_NOT_FOUND;
            if (ex is PathTooLongException) return 206;
            if (((uint)ex.HResult >> 16) == 0x8007) return ex.HResult & 0xFFFF;
            return ERROR_IO_DEVICE;
        }

        static IntPtr NewHandle()
        {
            return new IntPtr(System.Threading.Interlocked.Increment(ref lastHandle));
        }

        /// <summary>Runs a call; an exception it meets becomes its Win32 code.</summary>
        static bool Call(Func<bool> work)
        {
            try { return work(); }
            catch (Exception ex) { return Fail(CodeOf(ex)); }
        }

        /// <summary>Runs a call on the machine path of an item that must exist.</summary>
        static bool OnItem(string phonePath, Func<string, bool> work)
        {
            return Call(() =>
            {
                string full = PhonePath.Resolve(phonePath);
                return PhonePath.Exists(full) ? work(full) : Fail(PhonePath.MissingCode(full));
            });
        }

        static bool BadName(string phonePath)
        {
            string name = (phonePath ?? "").Split('\\', '/').Last();
            return name.Length == 0 || name.IndexOfAny(new[] { '<', '>', ':', '"', '|', '?', '*' }) >= 0;
        }
        #endregion

        #region Files
        public static bool GetFileAttributesEx(string fileName, out FindData data)
        {
            FindData found = default(FindData);
            bool ok = OnItem(fileName, full => { found = Info(full); return Done(); });
            data = found;
            return ok;
        }

        public static bool SetFileAttributes(string fileName, uint attributes)
        {
            return OnItem(fileName, full => { AttributeTable.Set(full, attributes); return Done(); });
        }

        /// <summary>Finds the items of a folder matching a mask ('*', '?'), or the one item named.</summary>
        public static IntPtr FindFirstFile(string fileName, out FindData data)
        {
            // All matches are gathered and sorted by name at this call, so FindNextFile only hands
            // out that snapshot, while the native call gives entries in the file system's own
            // order.
            var found = new Queue<FindData>();
            bool ok = Call(() =>
            {
                string pattern = fileName ?? "";
                int cut = pattern.LastIndexOfAny(new[] { '\\', '/' });
                string mask = pattern.Substring(cut + 1);
                string dir = PhonePath.Resolve(cut < 0 ? "" : pattern.Substring(0, cut));
                if (!Directory.Exists(dir))
                    return Fail(ERROR_PATH_NOT_FOUND);
                if (mask.IndexOfAny(new[] { '*', '?' }) < 0)
                {
                    string full = PhonePath.Resolve(pattern);
                    if (mask.Length > 0 && PhonePath.Exists(full))
                        found.Enqueue(Info(full));
                }
                else
                {
                    var match = new Regex("^" + Regex.Escape(mask == "*.*" ? "*" : mask).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
                    bool atRoot = dir == PhonePath.Root;
                    foreach (string full in Directory.EnumerateFileSystemEntries(dir).OrderBy(e => e, StringComparer.OrdinalIgnoreCase))
                    {
                        string name = Path.GetFileName(full);
                        if (match.IsMatch(name) && !(atRoot && name == AttributeTable.FileName))
                            found.Enqueue(Info(full));
                    }
                }
                return found.Count > 0 ? Done() : Fail(ERROR_FILE_NOT_FOUND);
            });
            data = ok ? found.Dequeue() : default(FindData);
            if (!ok)
                return INVALID_HANDLE_VALUE;
            IntPtr handle = NewHandle();
            lock (gate) { finds[handle] = found; }
            return handle;
        }

        public static bool FindNextFile(IntPtr handle, out FindData data)
        {
            data = default(FindData);
            lock (gate)
            {
                Queue<FindData> found;
                if (!finds.TryGetValue(handle, out found))
                    return Fail(ERROR_INVALID_HANDLE);
                if (found.Count == 0)
                    return Fail(ERROR_NO_MORE_FILES);
                data = found.Dequeue();
                return Done();
            }
        }

        public static bool FindClose(IntPtr handle)
        {
            lock (gate)
            {
                return finds.Remove(handle) ? Done() : Fail(ERROR_INVALID_HANDLE);
            }
        }

        public static bool CreateDirectory(string pathName, IntPtr securityAttributes)
        {
            return Call(() =>
            {
                if (BadName(pathName))
                    return Fail(ERROR_INVALID_NAME);
                string full = PhonePath.Resolve(pathName);
                if (PhonePath.Exists(full))
                    return Fail(ERROR_ALREADY_EXISTS);
                if (!Directory.Exists(Path.GetDirectoryName(full)))
                    return Fail(ERROR_PATH_NOT_FOUND);
                Directory.CreateDirectory(full);
                return Done();
            });
        }

        public static bool RemoveDirectory(string pathName)
        {
            return OnItem(pathName, full =>
            {
                if (!Directory.Exists(full))
                    return Fail(ERROR_DIRECTORY);
                if (full == PhonePath.Root || (AttributeTable.Get(full) & AttributeTable.ReadOnly) != 0)
                    return Fail(ERROR_ACCESS_DENIED);
                if (Directory.EnumerateFileSystemEntries(full).Any())
                    return Fail(ERROR_DIR_NOT_EMPTY);
                Directory.Delete(full);
                AttributeTable.Remove(full);
                return Done();
            });
        }

        public static bool DeleteFile(string fileName)
        {
            return OnItem(fileName, full =>
            {
                if (Directory.Exists(full) || (AttributeTable.Get(full) & AttributeTable.ReadOnly) != 0)
                    return Fail(ERROR_ACCESS_DENIED);
                File.Delete(full);
                AttributeTable.Remove(full);
                return Done();
            });
        }

        /// <summary>Moves or renames a file or a folder (with all in it); the new name must not exist.</summary>
        public static bool MoveFile(string existingFileName, string newFileName)
        {
            return OnItem(existingFileName, from =>
            {
                if (BadName(newFileName))
                    return Fail(ERROR_INVALID_NAME);
                string to = PhonePath.Resolve(newFileName);
                if (PhonePath.Exists(to) && to != from)
                    return Fail(ERROR_ALREADY_EXISTS);
                string parent = Path.GetDirectoryName(to);
                if (!Directory.Exists(parent))
                    return Fail(ERROR_PATH_NOT_FOUND);
                to = Path.Combine(parent, newFileName.Split('\\', '/').Last());
                if (from == PhonePath.Root || to.StartsWith(from + Path.DirectorySeparatorChar))
                    return Fail(ERROR_ACCESS_DENIED);
                if (to == from)
                    return Done();
                if (Directory.Exists(from))
                    Directory.Move(from, to);
                else
                    File.Move(from, to);
                AttributeTable.Move(from, to);
                return Done();
            });
        }

        /// <summary>Copies a file with its attributes; an existing target is replaced unless failIfExists.</summary>
        public static bool CopyFile(string existingFileName, string newFileName, bool failIfExists)
        {
            return OnItem(existingFileName, from =>
            {
                if (Directory.Exists(from))
                    return Fail(ERROR_ACCESS_DENIED);
                if (BadName(newFileName))
                    return Fail(ERROR_INVALID_NAME);
                string to = PhonePath.Resolve(newFileName);
                if (Directory.Exists(to))
                    return Fail(ERROR_ACCESS_DENIED);
                if (File.Exists(to))
                {
                    if (failIfExists)
                        return Fail(ERROR_FILE_EXISTS);
                    if ((AttributeTable.Get(to) & AttributeTable.ReadOnly) != 0)
                        return Fail(ERROR_ACCESS_DENIED);
                }
                else if (!Directory.Exists(Path.GetDirectoryName(to)))
                    return Fail(ERROR_PATH_NOT_FOUND);
                File.Copy(from, to, true);
                AttributeTable.Set(to, AttributeTable.Get(from));
                return Done();
            });
        }

        /// <summary>The space of the volume holding a folder: free for the caller, total, and free in all.</summary>
        public static bool GetDiskFreeSpaceEx(string directoryName, out ulong freeBytesAvailable, out ulong totalNumberOfBytes, out ulong totalNumberOfFreeBytes)
        {
            ulong free = 0, total = 0, totalFree = 0;
            bool ok = OnItem(directoryName, full =>
            {
                if (!Directory.Exists(full))
                    return Fail(ERROR_PATH_NOT_FOUND);
                // Reports the drive of this machine that holds the device root, not the phone's
                // own storage.
                var drive = new DriveInfo(full);
                free = (ulong)drive.AvailableFreeSpace;
                total = (ulong)drive.TotalSize;
                totalFree = (ulong)drive.TotalFreeSpace;
                return Done();
            });
            freeBytesAvailable = free;
            totalNumberOfBytes = total;
            totalNumberOfFreeBytes = totalFree;
            return ok;
        }

        static FindData Info(string full)
        {
            FileSystemInfo info = Directory.Exists(full) ? (FileSystemInfo)new DirectoryInfo(full) : new FileInfo(full);
            long size = info is FileInfo ? ((FileInfo)info).Length : 0;
            return new FindData
            {
                dwFileAttributes = AttributeTable.Get(full),
                ftCreationTime = info.CreationTimeUtc.ToFileTimeUtc(),
                ftLastAccessTime = info.LastAccessTimeUtc.ToFileTimeUtc(),
                ftLastWriteTime = info.LastWriteTimeUtc.ToFileTimeUtc(),
                nFileSizeHigh = (uint)(size >> 32),
                nFileSizeLow = (uint)size,
                cFileName = full == PhonePath.Root ? "\\" : info.Name
            };
        }
        #endregion

        #region Shell and power
        /// <summary>Opens a file with the app the phone has for it (the host is told).</summary>
        public static bool ShellExecuteEx(string file, string parameters)
        {
            // Nothing is opened here: the host only gets a line naming the file, where the phone
            // would start the app registered for it.
            return OnItem(file, full =>
            {
                Device.Tell("Open " + PhonePath.ToPhone(full) + (string.IsNullOrEmpty(parameters) ? "" : " " + parameters));
                return Done();
            });
        }

        /// <summary>Logs off (0), shuts down (1), reboots (2) or powers off (8) the device (the host is told).</summary>
        public static bool ExitWindowsEx(uint flags, uint reason)
        {
            // The device neither logs off nor restarts here: the host is only told, and the reason
            // is ignored.
            switch (flags & 0xB)
            {
                case 0: Device.Tell("Log off"); break;
                case 2: Device.Tell("Reboot"); break;
                case 1:
                case 8: Device.Tell("Power off"); break;
                default: return Fail(87);
            }
            return Done();
        }
        #endregion

        #region GDI
        /// <summary>A GDI bitmap of the screen's current contents: 3 bytes (blue, green, red) a pixel, rows from the top.</summary>
        public static bool CaptureScreen(out IntPtr hBitmap, out int length, out IntPtr bits)
        {
            int[] pixels = Display.Pixels;
            length = pixels.Length * 3;
            var buffer = new byte[length];
            for (int i = 0, x = 0; i < pixels.Length; i++)
            {
                buffer[x++] = (byte)pixels[i];
                buffer[x++] = (byte)(pixels[i] >> 8);
                buffer[x++] = (byte)(pixels[i] >> 16);
            }
            bits = Marshal.AllocHGlobal(length);
            Marshal.Copy(buffer, 0, bits, length);
            hBitmap = NewHandle();
            lock (gate) { bitmaps[hBitmap] = bits; }
            return Done();
        }

        public static bool DeleteObject(IntPtr hObject)
        {
            // Only bitmaps made by CaptureScreen are known here, so any other GDI object the phone
            // would delete, such as a pen, brush or font, fails with ERROR_INVALID_HANDLE.
            lock (gate)
            {
                IntPtr bits;
                if (!bitmaps.TryGetValue(hObject, out bits))
                    return Fail(ERROR_INVALID_HANDLE);
                bitmaps.Remove(hObject);
                Marshal.FreeHGlobal(bits);
                return Done();
            }
        }
        #endregion
    }
}
