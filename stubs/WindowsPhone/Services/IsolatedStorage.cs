// Stands in for the Windows Phone platform: the app's isolated store. It is the phone folder
// \Applications\Data\<ProductID>\Data\IsolatedStore below the device root (WindowsPhone.Host.Device),
// with Shared\ShellContent and shared\transfers in it; its paths take '\' and '/' and, as on the phone,
// ignore case. The settings are a dictionary kept in the store's file "__ApplicationSettings".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using WindowsPhone.Host;

namespace System.IO.IsolatedStorage
{
    public class IsolatedStorageException : Exception
    {
        public IsolatedStorageException(string message) : base(message) { }
        public IsolatedStorageException(string message, Exception inner) : base(message, inner) { }
    }

    public sealed class IsolatedStorageFile : IDisposable
    {
        /// <summary>The store's folder, found at each use: it follows the device root and ProductID when the host moves them.</summary>
        string root { get { return Device.MapPath(@"\Applications\Data\" + Device.ProductId + @"\Data\IsolatedStore"); } }
        bool disposed;

        IsolatedStorageFile() { }

        public static IsolatedStorageFile GetUserStoreForApplication()
        {
            var store = new IsolatedStorageFile();
            Directory.CreateDirectory(store.Map(@"Shared\ShellContent"));
            Directory.CreateDirectory(store.Map(@"shared\transfers"));
            return store;
        }

        /// <summary>The folder of this machine that a store path names (each existing part matched without case).</summary>
        internal string Map(string path)
        {
            if (disposed) throw new ObjectDisposedException("IsolatedStorageFile");
            if (path == null) throw new ArgumentNullException("path");
            string full = root;
            foreach (var part in path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (part == ".") continue;
                if (part == "..")
                {
                    if (full.Length <= root.Length) throw new IsolatedStorageException("The path leaves the isolated store: " + path);
                    full = Path.GetDirectoryName(full);
                    continue;
                }
                string next = Path.Combine(full, part);
                if (!File.Exists(next) && !Directory.Exists(next) && Directory.Exists(full))
                    next = Directory.EnumerateFileSystemEntries(full).FirstOrDefault(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase)) ?? next;
                full = next;
            }
            return full;
        }

        public bool FileExists(string path) { return File.Exists(Map(path)); }

        public bool DirectoryExists(string path) { return Directory.Exists(Map(path)); }

        public void CreateDirectory(string dir) { Directory.CreateDirectory(Map(dir)); }

        public void DeleteFile(string file)
        {
            string p = Map(file);
            if (!File.Exists(p)) throw new IsolatedStorageException("Unable to delete file: " + file);
            File.Delete(p);
        }

        public void DeleteDirectory(string dir)
        {
            try { Directory.Delete(Map(dir), false); }
            catch (IOException ex) { throw new IsolatedStorageException("Unable to delete directory: " + dir, ex); }
        }

        public IsolatedStorageFileStream CreateFile(string path)
        {
            return new IsolatedStorageFileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None, this);
        }

        public IsolatedStorageFileStream OpenFile(string path, FileMode mode, FileAccess access)
        {
            return new IsolatedStorageFileStream(path, mode, access, this);
        }

        public string[] GetFileNames(string searchPattern) { return Names(searchPattern, true); }

        public string[] GetDirectoryNames(string searchPattern) { return Names(searchPattern, false); }

        /// <summary>Names (no folder) in the pattern's folder matching its last part, e.g. "logs\*.txt".</summary>
        string[] Names(string searchPattern, bool files)
        {
            string p = searchPattern.Replace('\\', '/');
            int cut = p.LastIndexOf('/');
            string dir = Map(cut < 0 ? "" : p.Substring(0, cut));
            string pattern = cut < 0 ? p : p.Substring(cut + 1);
            if (pattern.Length == 0) pattern = "*";
            if (!Directory.Exists(dir)) return new string[0];
            var options = new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive, MatchType = MatchType.Win32, AttributesToSkip = 0 };
            var found = files ? Directory.GetFiles(dir, pattern, options) : Directory.GetDirectories(dir, pattern, options);
            return found.Select(Path.GetFileName).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        public void CopyFile(string sourceFileName, string destinationFileName, bool overwrite)
        {
            try { File.Copy(Map(sourceFileName), Map(destinationFileName), overwrite); }
            catch (IOException ex) { throw new IsolatedStorageException("Unable to copy " + sourceFileName + " to " + destinationFileName, ex); }
        }

        public void MoveFile(string sourceFileName, string destinationFileName)
        {
            try { File.Move(Map(sourceFileName), Map(destinationFileName)); }
            catch (IOException ex) { throw new IsolatedStorageException("Unable to move " + sourceFileName + " to " + destinationFileName, ex); }
        }

        public DateTimeOffset GetCreationTime(string path) { return new DateTimeOffset(File.GetCreationTime(Map(path))); }

        public DateTimeOffset GetLastAccessTime(string path) { return new DateTimeOffset(File.GetLastAccessTime(Map(path))); }

        public DateTimeOffset GetLastWriteTime(string path) { return new DateTimeOffset(File.GetLastWriteTime(Map(path))); }

        public void Dispose() { disposed = true; }
    }

    /// <summary>A file of the store: a FileStream over its mapped path.</summary>
    public class IsolatedStorageFileStream : FileStream
    {
        public IsolatedStorageFileStream(string path, FileMode mode, IsolatedStorageFile isf)
            : this(path, mode, mode == FileMode.Append ? FileAccess.Write : FileAccess.ReadWrite, isf) { }

        public IsolatedStorageFileStream(string path, FileMode mode, FileAccess access, IsolatedStorageFile isf)
            : this(path, mode, access, FileShare.Read, isf) { }

        public IsolatedStorageFileStream(string path, FileMode mode, FileAccess access, FileShare share, IsolatedStorageFile isf)
            : base(isf.Map(path), mode, access, share) { }
    }

    /// <summary>The app's settings: kept in memory, written to the store by Save, read back on the next start.</summary>
    public sealed class IsolatedStorageSettings
    {
        const string FileName = "__ApplicationSettings";
        static IsolatedStorageSettings applicationSettings;
        static readonly object gate = new object();
        /// <summary>
        /// The app reaches these values only through the indexer, Add and Contains. The phone's
        /// settings are a full dictionary that also offers TryGetValue, Remove, Count, Keys and
        /// Clear.
        /// </summary>
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        IsolatedStorageSettings() { }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                lock (gate)
                {
                    if (applicationSettings == null)
                    {
                        applicationSettings = new IsolatedStorageSettings();
                        applicationSettings.Load();
                    }
                    return applicationSettings;
                }
            }
        }

        void Load()
        {
            try
            {
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!store.FileExists(FileName)) return;
                    using (var s = store.OpenFile(FileName, FileMode.Open, FileAccess.Read))
                    {
                        foreach (var el in XElement.Load(s).Elements("Setting"))
                        {
                            object value = null;
                            string typeName = (string)el.Attribute("Type");
                            if (typeName != null)
                            {
                                var t = Type.GetType(typeName);
                                if (t == null) continue;
                                using (var r = el.Elements().First().CreateReader()) value = new DataContractSerializer(t).ReadObject(r);
                            }
                            values[(string)el.Attribute("Key")] = value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("[phone] settings not read: " + ex.Message);
            }
        }

        /// <summary>
        /// Changes reach the store only when Save is called. The phone also writes the settings by
        /// itself when the app closes, so a change made without Save is lost here on the next
        /// start.
        /// </summary>
        public void Save()
        {
            var doc = new XElement("Settings");
            lock (values)
            {
                foreach (var kv in values)
                {
                    var el = new XElement("Setting", new XAttribute("Key", kv.Key));
                    if (kv.Value != null)
                    {
                        var t = kv.Value.GetType();
                        el.Add(new XAttribute("Type", t.FullName + ", " + t.Assembly.GetName().Name));
                        using (var w = el.CreateWriter()) new DataContractSerializer(t).WriteObject(w, kv.Value);
                    }
                    doc.Add(el);
                }
            }
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var s = store.CreateFile(FileName))
                doc.Save(s);
        }

        public object this[string key]
        {
            get { lock (values) return values[key]; }
            set { lock (values) values[key] = value; }
        }

        public void Add(string key, object value) { lock (values) values.Add(key, value); }

        public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
    }
}
