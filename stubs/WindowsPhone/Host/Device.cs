// Stands in for the Windows Phone platform: the device itself. Its storage is one folder of this
// machine (WPHONE_ROOT), and what only the device or its shell can do is told to the host.
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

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

        static string productId;

        /// <summary>The running app's ProductID as the phone's folders name it (a GUID in lower case, no braces):
        /// what the host set, else the App element's ProductID in the "WMAppManifest.xml" resource of
        /// Application.Current's assembly or of the entry assembly, else Guid.Empty's text.</summary>
        public static string ProductId
        {
            get { return productId ?? ManifestProductId() ?? Guid.Empty.ToString(); }
            set { productId = value == null ? null : NormalizeId(value); }
        }

        static string ManifestProductId()
        {
            var app = System.Windows.Application.Current;
            foreach (var asm in new[] { app == null ? null : app.GetType().Assembly, Assembly.GetEntryAssembly() })
            {
                if (asm == null) continue;
                using (var s = asm.GetManifestResourceStream("WMAppManifest.xml"))
                {
                    if (s == null) continue;
                    foreach (var el in XDocument.Load(s).Descendants())
                        if (el.Name.LocalName == "App" && el.Attribute("ProductID") != null)
                            return NormalizeId((string)el.Attribute("ProductID"));
                }
            }
            return null;
        }

        static string NormalizeId(string id)
        {
            Guid g;
            id = id.Trim().Trim('{', '}');
            return Guid.TryParse(id, out g) ? g.ToString() : id;
        }

        /// <summary>The phone's camera, for a CameraCaptureTask: the host gives the photo taken (a JPEG stream),
        /// or null when the user goes back without one (TaskResult.Cancel). Unset: every capture is cancelled.</summary>
        public static Func<Stream> Camera { get; set; }

        /// <summary>What the device or shell did that the user would see (a launcher, a reboot).</summary>
        public static event Action<string> Told;

        public static void Tell(string what)
        {
            var h = Told;
            if (h != null) h(what); else Console.WriteLine("[phone] " + what);
        }
    }
}
