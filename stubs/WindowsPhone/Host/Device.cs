// Stands in for the Windows Phone platform: the device itself. Its storage is one folder of this
// machine (WPHONE_ROOT), and what only the device or its shell can do is told to the host.
using System;
using System.IO;

namespace WindowsPhone.Host
{
    public static class Device
    {
        static string root;

        /// <summary>The device root: WPHONE_ROOT, or a folder under the user's home.</summary>
        public static string Root
        {
            get
            {
                if (root == null)
                {
                    root = Environment.GetEnvironmentVariable("WPHONE_ROOT");
                    if (string.IsNullOrEmpty(root))
                        root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wphone");
                    Directory.CreateDirectory(root);
                }
                return root;
            }
            set { root = value; if (value != null) Directory.CreateDirectory(value); }
        }

        /// <summary>Maps a phone path ('\' or '/' separated, rooted at '\') below the device root.</summary>
        public static string MapPath(string phonePath)
        {
            string rel = (phonePath ?? "").Replace('\\', '/').Trim('/');
            return rel.Length == 0 ? Root : Path.Combine(Root, rel);
        }

        /// <summary>What the device or shell did that the user would see (a launcher, a reboot).</summary>
        public static event Action<string> Told;

        public static void Tell(string what)
        {
            var h = Told;
            if (h != null) h(what); else Console.WriteLine("[phone] " + what);
        }
    }
}
