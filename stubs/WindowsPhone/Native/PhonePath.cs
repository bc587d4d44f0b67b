// Stands in for the Windows Phone platform: how the phone's file system names its files. A phone
// path ('\' or '/' separated, rooted at '\') lies below the device root, and its parts match
// without regard to case, as they do on the phone.
using System;
using System.IO;
using WindowsPhone.Host;

namespace WindowsPhone.Native
{
    internal static class PhonePath
    {
        static readonly char[] separators = { '\\', '/' };

        internal static string Root { get { return Path.GetFullPath(Device.Root); } }

        /// <summary>The machine path of a phone path; parts that exist keep the case found on disk.</summary>
        internal static string Resolve(string phonePath)
        {
            string root = Root;
            string full = root;
            foreach (string part in (phonePath ?? "").Split(separators, StringSplitOptions.RemoveEmptyEntries))
            {
                if (part == ".")
                    continue;
                if (part == "..")
                {
                    if (full != root) full = Path.GetDirectoryName(full);
                    continue;
                }
                string next = Path.Combine(full, part);
                if (!Exists(next) && Directory.Exists(full))
                {
                    foreach (string entry in Directory.EnumerateFileSystemEntries(full))
                        if (string.Equals(Path.GetFileName(entry), part, StringComparison.OrdinalIgnoreCase))
                        {
                            next = entry;
                            break;
                        }
                }
                full = next;
            }
            return full;
        }

        internal static bool Exists(string full)
        {
            return File.Exists(full) || Directory.Exists(full);
        }

        /// <summary>The phone path of a machine path below the device root.</summary>
        internal static string ToPhone(string full)
        {
            string rel = Path.GetRelativePath(Root, full);
            return rel == "." ? "\\" : "\\" + rel.Replace('/', '\\');
        }

        /// <summary>Win32 code for a missing item: 2 when its folder exists, else 3.</summary>
        internal static int MissingCode(string full)
        {
            string parent = Path.GetDirectoryName(full);
            return parent == null || Directory.Exists(parent) ? 2 : 3;
        }
    }
}
