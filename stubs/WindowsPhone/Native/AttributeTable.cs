// Stands in for the Windows Phone platform: the attribute bits its file system keeps with each file
// and folder (read-only, hidden, system, archive, temporary). This machine's file system keeps no such
// bits, so the device keeps them in a table in a file of the device root that listings leave out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WindowsPhone.Native
{
    internal static class AttributeTable
    {
        internal const string FileName = ".attributes";
        internal const uint ReadOnly = 0x1, Directory = 0x10, Archive = 0x20, Normal = 0x80;
        const uint Kept = 0x1 | 0x2 | 0x4 | 0x20 | 0x100;

        static readonly object gate = new object();
        static string loadedRoot;
        static Dictionary<string, uint> table;

        /// <summary>The attributes of an existing item.</summary>
        internal static uint Get(string full)
        {
            bool dir = System.IO.Directory.Exists(full);
            uint attr;
            lock (gate)
            {
                if (!Table().TryGetValue(Key(full), out attr))
                    attr = dir ? 0 : Archive;
            }
            if (!dir)
                attr = new FileInfo(full).IsReadOnly ? attr | ReadOnly : attr & ~ReadOnly;
            if (dir)
                attr |= Directory;
            return attr == 0 ? Normal : attr;
        }

        internal static void Set(string full, uint attr)
        {
            if (File.Exists(full))
                new FileInfo(full).IsReadOnly = (attr & ReadOnly) != 0;
            lock (gate)
            {
                Table()[Key(full)] = attr & Kept;
                Save();
            }
        }

        /// <summary>Moves the bits of an item, and of all below it, to its new name.</summary>
        internal static void Move(string fromFull, string toFull)
        {
            lock (gate)
            {
                string from = Key(fromFull), to = Key(toFull);
                foreach (string key in Table().Keys.ToList())
                {
                    string rest = Below(key, from);
                    if (rest == null)
                        continue;
                    uint attr = table[key];
                    table.Remove(key);
                    table[to + rest] = attr;
                }
                Save();
            }
        }

        internal static void Remove(string full)
        {
            lock (gate)
            {
                string k = Key(full);
                foreach (string key in Table().Keys.ToList())
                    if (Below(key, k) != null)
                        table.Remove(key);
                Save();
            }
        }

        /// <summary>The part of key after item (or "" for item itself), or null when key is not at or below item.</summary>
        static string Below(string key, string item)
        {
            if (string.Equals(key, item, StringComparison.OrdinalIgnoreCase))
                return "";
            if (key.Length > item.Length && key[item.Length] == '/' && key.StartsWith(item, StringComparison.OrdinalIgnoreCase))
                return key.Substring(item.Length);
            return null;
        }

        static string Key(string full)
        {
            return Path.GetRelativePath(PhonePath.Root, full).Replace('\\', '/');
        }

        static Dictionary<string, uint> Table()
        {
            string root = PhonePath.Root;
            if (table == null || loadedRoot != root)
            {
                loadedRoot = root;
                table = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase);
                string file = Path.Combine(root, FileName);
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int tab = line.IndexOf('\t');
                        uint attr;
                        if (tab > 0 && uint.TryParse(line.Substring(0, tab), System.Globalization.NumberStyles.HexNumber, null, out attr))
                            table[line.Substring(tab + 1)] = attr;
                    }
            }
            return table;
        }

        static void Save()
        {
            File.WriteAllLines(Path.Combine(loadedRoot, FileName), table.Select(e => e.Value.ToString("X") + "\t" + e.Key));
        }
    }
}
