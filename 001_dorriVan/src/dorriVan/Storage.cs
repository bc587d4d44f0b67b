/*
 * Wraps the application's isolated store behind paths relative to RootDirectory, with a shared
 * instance in Storage.I. Most file and folder calls combine the given path with RootDirectory and
 * create missing parent folders on demand; the file-info getters and MoveFile pass paths to the
 * store as given. GetFileStream is the common opener and creates any missing file, so readers
 * check FileExist first. Several methods hand failures to wLogger.I.Exception and return a
 * fallback value, and Misc helpers format byte counts and append to a log file.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Resources;
using System.IO;
using System.Windows.Markup;
using System.IO.IsolatedStorage;

namespace dorriVan
{
    public class Storage : IDisposable
    {
        public static Storage I { get; private set; }

        /// <summary>
        /// The static constructor creates the shared instance on first use of the type.
        /// </summary>
        static Storage()
        {
            I = new Storage();
        }

        #region Start / Stop
        // ----------------------------------------
        // start / stop
        // ----------------------------------------
        private string rootDirectory;

        private IsolatedStorageFile isf;

        /// <summary>
        /// If getting the store throws, the exception goes to wLogger.I and isf stays null.
        /// </summary>
        public Storage()
        {
            try
            {
                LogFileName = "Log.txt";
                isf = IsolatedStorageFile.GetUserStoreForApplication();
                rootDirectory = "";
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }
        }


        /// <summary>
        /// The finalizer releases the store if Dispose was not called; Dispose swallows errors, so
        /// a second call does not throw.
        /// </summary>
        ~Storage()
        {
            Dispose();
        }

        public void Dispose()
        {
            try
            {
                isf.Dispose();
            }
            catch { }
        }
        #endregion

        #region RootDirectory
        /// <summary>
        /// eg. RootDirectory = @"apps\test";
        /// </summary>
        public string RootDirectory
        {
            get { return rootDirectory; }
            set
            {
                // The check and the creation run before the assignment, so value is resolved
                // against the current root.
                if (!DirectoryExist(value))
                {
                    CreateDirectory(value);
                }
                rootDirectory = value;
            }
        }

        #endregion


        #region File & Folder management
        // -------------------------------------------------------------
        // HighLevel stuff. 
        // -------------------------------------------------------------
        // file & folder management
        public FileStream CreateFileStream(string relativeFileName)
        {
            string nativeFileName = Path.Combine(RootDirectory, relativeFileName);
            // Makes sure the parent folder exists; "a.txt" gives folder "", which counts as the
            // root.
            CreateDirectory(Path.GetDirectoryName(relativeFileName));
            return isf.CreateFile(nativeFileName);
        }

        public void CreateFile(string relativeFileName, Stream input)
        {
            using (FileStream fs = CreateFileStream(relativeFileName))
            {
                // Rewinds so the whole input is copied no matter how far it was already read; this
                // needs a seekable stream.
                input.Position = 0;
                input.CopyTo(fs);
            }
        }

        public void DeleteFile(string relFileName)
        {
            relFileName = Path.Combine(RootDirectory, relFileName);
            // Deleting a file that does not exist does nothing.
            if (isf.FileExists(relFileName))
                isf.DeleteFile(relFileName);
        }

        public bool FileExist(string relFileName)
        {
            relFileName = Path.Combine(RootDirectory, relFileName);
            return isf.FileExists(relFileName);
        }

        public void CreateDirectory(string relDir)
        {
            relDir = Path.Combine(RootDirectory, relDir);
            // Path.Combine("", "") is "", so an empty path under an empty root returns here.
            if (relDir == "")
                return; // don't create the root folder, it is already there.
            if (!isf.DirectoryExists(relDir))
                isf.CreateDirectory(relDir);
        }

        public bool DirectoryExist(string relDir)
        {
            // An empty path means the root, which is reported as existing without asking the
            // store.
            if (relDir == "")
                return true;  // Root!
            relDir = Path.Combine(RootDirectory, relDir);
            return isf.DirectoryExists(relDir);
        }

        public FileStream GetFileStream(string relFileName)
        {
            return GetFileStream(relFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
        }

        public FileStream GetFileStream(string relFileName, FileMode fileMode, FileAccess fileAccess)
        {
            string fileName = Path.Combine(RootDirectory, relFileName);
            string folder = Path.GetDirectoryName(relFileName);
            if (!DirectoryExist(folder))
            {
                CreateDirectory(folder);
            }
            // Create, CreateNew, Truncate or a missing file all take the create path: any existing
            // file is deleted and CreateFileStream supplies the stream, so fileAccess is not
            // applied. Only an existing file with another mode reaches OpenFile; for example, Open
            // on a missing file creates it instead of throwing.
            if ((fileMode == FileMode.Create) || (fileMode == FileMode.CreateNew) ||
                (fileMode == FileMode.Truncate) ||
                !FileExist(relFileName))
            {
                if (FileExist(relFileName))
                    DeleteFile(relFileName);
                return CreateFileStream(relFileName);
            }
            else
                return isf.OpenFile(fileName, fileMode, fileAccess);
        }

        public Stream GetResourceStream(string relFileName)
        {
            try
            {
                // Any exception here is logged and the method returns null.
                return Application.GetResourceStream(new Uri(relFileName, UriKind.Relative)).Stream;
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                return null;
            }

        }

        public void CopyFromContentToStorage(string relFileName)
        {
           // A null stream is allowed in using and skips the copy; the resource is written to the
           // same relative path in the store.
           using (Stream stream = GetResourceStream(relFileName))
            {
                if (stream != null)
                {
                    CreateFile(relFileName, stream);
                }
            }

        }

        public Stream GetMemoryStream(string relFileName)
        {
            MemoryStream ms = new MemoryStream();
            // Opens with OpenOrCreate, so a missing file is created and gives an empty stream.
            using (var ifs = this.GetFileStream(relFileName))
            {
                ifs.CopyTo(ms);
            }
            // Rewound so callers read from the start.
            ms.Position = 0;
            return ms;
        }

        public void CopyFile(string srcFileName, string dstFileName)
        {
            // The old destination is removed first; the source opens with OpenOrCreate, so a
            // missing source becomes an empty file and an empty copy.
            if (FileExist(dstFileName))
                DeleteFile(dstFileName);
            using (Stream src = GetFileStream(srcFileName))
            {
                using (Stream dst = CreateFileStream(dstFileName))
                {
                    src.CopyTo(dst);
                }
            }
        }


        public void CopyAndDeleteFile(string srcFileName, string dstFileName, bool overwrite = true)
        {
            if (overwrite && FileExist(dstFileName))
                DeleteFile(dstFileName);
            // The source is deleted only after the copy finishes, so if copying throws the source
            // stays.
            CopyFile(srcFileName, dstFileName);
            DeleteFile(srcFileName);
        }

        public void MoveFile(string srcFileName, string dstFileName)
        {
            // Does nothing when the destination already exists; the checks resolve against
            // RootDirectory, while isf.MoveFile gets the paths as given.
            if (!FileExist(dstFileName))
            {
                string folder = Path.GetDirectoryName(dstFileName);
                if (!DirectoryExist(folder))
                {
                    CreateDirectory(folder);
                }
                isf.MoveFile(srcFileName, dstFileName);
            }
        }


        public string[] GetFiles(string dir, string extensions)
        {
            string folder = Path.Combine(RootDirectory, dir);
            // Each '|'-separated extension is searched on its own: "jpg|png" runs "*.jpg" and then
            // "*.png". "*" accepts every name; any other type keeps names whose extension contains
            // it, ignoring case. A name matched by two entries is listed twice.
            string[] ext = extensions.Split('|');
            List<string> l = new List<string>();

            foreach (string type in ext)
            {
                string[] lst = isf.GetFileNames(folder + "\\" + "*." + type);
                foreach (var f in lst)
                {
                    if ((type == "*") || (Path.GetExtension(f).ToLower().IndexOf(type.ToLower()) != -1))
                    {
                        // Only bare file names are collected, without the folder.
                        l.Add(f);
                    }
                }
            }
            return l.ToArray();
        }


        public string[] GetFiles(string dir)
        {
            return GetFiles(dir, "*");
        }

        public void DeleteFiles(string folder)
        {
            string[] files = this.GetFiles(folder);
            foreach (var f in files)
            {
                // GetFiles returns bare names, so the folder is added back before DeleteFile adds
                // the root.
                DeleteFile(Path.Combine(folder, f));
            }
        }


        public string[] GetDirectories(string dir, string searchPattern)
        {
            string folder = Path.Combine(RootDirectory, dir);

            return isf.GetDirectoryNames(Path.Combine(folder, searchPattern));
        }

        public bool DeleteDirectory(string relDir)
        {
            try
            {
                // Works depth-first, files, then each subfolder recursively, then the folder
                // itself, so the folder is empty when it is removed; "a" holding "a\b\c.txt"
                // deletes c.txt, then b, then a.
                DeleteFiles(relDir);
                string[] subDirs = GetDirectories(relDir, "*.*");
                foreach (string s in subDirs)
                {
                    // search recursive
                    string dir = Path.Combine(relDir, s);
                    DeleteDirectory(dir);
                }
                if (DirectoryExist(relDir))
                {
                    isf.DeleteDirectory(Path.Combine(RootDirectory, relDir));
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged and gives false; whatever was deleted before it stays
                // deleted.
                wLogger.I.Exception = ex;
                return false;
            }
        }


        public FileInfoEx GetFileInfo(string fileName)
        {
            return new FileInfoEx(fileName, this);
        }

        #endregion


        #region Misc
        /// <summary>
        /// Divides by 1024 at each step past 1023: 500 gives "500 Bytes", 1536 gives "1.5 KB", and
        /// 5000000 is 4.77 MB, shown as "5 MB" because MB uses whole numbers; -1 gives "-1 Bytes".
        /// </summary>
        public static string GetSizeAsString(long size, string space = " ")
        {
            double sz = size;
            string speicher = "Bytes";

            if (size >1023)
            {
                speicher = "KB";
                sz = size / 1024.0;
            }
            if (sz > 1023)
            {
                sz /= 1024;
                speicher = "MB";
            }

            if (sz > 1023)
            {
                sz /= 1024;
                speicher = "GB";
            }
            if (speicher == "MB")
                return sz.ToString("0") + space + speicher;
            else
                return sz.ToString("0.##") + space + speicher;
        }
        #endregion


        #region Logging
        // -------------------------------------------------------------
        // Logging.  Hig Level stuff. 
        // -------------------------------------------------------------
        public string LogFileName { get; set; }
        public void AddToLogFile(string logText)
        {
            // Append applies only to an existing log; a missing log is created by GetFileStream
            // and written from the start.
            using (FileStream logFileStream = GetFileStream(LogFileName, FileMode.Append, FileAccess.Write))
            {
                if (logFileStream != null)
                {
                    // Disposing the writer also closes the underlying file stream.
                    using (StreamWriter writer = new StreamWriter(logFileStream))
                    {
                        writer.WriteLine(logText);
                        writer.Flush();
                    }
                }
            }
        }
        #endregion


        #region Text Files
        public string GetTextFromFile(string relFileName)
        {
            string text = "";
            try
            {
                // Checked first because GetFileStream would create a missing file; missing or
                // unreadable files give "".
                if (FileExist(relFileName))
                {
                    using (FileStream fs = GetFileStream(relFileName, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader reader = new StreamReader(fs))
                        {
                            text = reader.ReadToEnd();
                        }
                    }
                }
                return text;
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                return "";
            }
        }
        #endregion

        #region File Info
        public DateTimeOffset GetCreationTime (string fileNameWithPath)
        {
            // The file-info getters pass the path to the store unchanged, without RootDirectory.
            return isf.GetCreationTime(fileNameWithPath);
        }

        public DateTimeOffset GetLastAccessTime(string fileNameWithPath)
        {
            return isf.GetLastAccessTime(fileNameWithPath);
        }

        public DateTimeOffset GetLastWriteTime(string fileNameWithPath)
        {
            return isf.GetLastWriteTime(fileNameWithPath);
        }

        public long GetFileSize(string fileNameWithPath)
        {
            // Stays -1 when opening fails; the exception is logged.
            long sz = -1;

            try
            {
                using (var fs = isf.OpenFile(fileNameWithPath, FileMode.Open, FileAccess.Read))
                {
                    sz = fs.Length;
                }
                return sz;
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                return sz;
            }
        }
        #endregion
    }



}
