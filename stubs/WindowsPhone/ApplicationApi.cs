// Stands in for the Windows Phone platform: the phone's app registry. An installed app lives in
// \Applications\Install\<ProductID>\Install (its WMAppManifest.xml gives its title and icon), its data
// in \Applications\Data\<ProductID>. Install unpacks a .xap (a zip) there, update replaces it, uninstall
// removes both; these run in the background and report through WaitForEvent. Launch tells the host.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using WindowsPhone.Host;
using WindowsPhone.Native;

public static class ApplicationApi
{
    const string InstallRoot = "\\Applications\\Install";
    const string DataRoot = "\\Applications\\Data";

    /// <summary>The apps the registry lists: each install folder holding a manifest.</summary>
    public static List<ApplicationInfo> GetAllVisibleApplications()
    {
        var apps = new List<ApplicationInfo>();
        string root = PhonePath.Resolve(InstallRoot);
        if (Directory.Exists(root))
            foreach (string dir in Directory.GetDirectories(root).OrderBy(d => d, StringComparer.OrdinalIgnoreCase))
            {
                var info = new ApplicationInfo(Path.GetFileName(dir));
                if (info.InstallFolder != "")
                    apps.Add(info);
            }
        return apps;
    }

    public static void Launch(Guid productId, string args)
    {
        var info = new ApplicationInfo(productId.ToString());
        Device.Tell("Launch " + (info.InstallFolder != "" ? info.Title + " " : "") + "app://" + productId.ToString("D").ToUpperInvariant() + "/" + args);
    }

    public static void Uninstall(Guid productId)
    {
        Remove(productId);
    }

    /// <summary>The phone folder of an app below root ("" when there is none), matching the ProductID in any case.</summary>
    static string AppFolder(string root, Guid productId)
    {
        string dir = PhonePath.Resolve(root);
        if (Directory.Exists(dir))
            foreach (string d in Directory.GetDirectories(dir))
            {
                Guid g;
                if (Guid.TryParse(Path.GetFileName(d), out g) && g == productId)
                    return root + "\\" + Path.GetFileName(d);
            }
        return "";
    }

    static string NewFolder(string root, Guid productId)
    {
        return root + "\\" + productId.ToString("D");
    }

    static void Remove(Guid productId)
    {
        foreach (string root in new[] { InstallRoot, DataRoot })
        {
            string folder = AppFolder(root, productId);
            if (folder != "")
                Directory.Delete(PhonePath.Resolve(folder), true);
        }
    }

    public class ApplicationInfo
    {
        readonly Guid productId;

        /// <summary>The app of a ProductID (the name of its folder).</summary>
        public ApplicationInfo(string productId)
        {
            Guid.TryParse(productId, out this.productId);
            Title = productId;
            InstallFolder = "";
            ApplicationIcon = "";
            string folder = this.productId == Guid.Empty ? "" : AppFolder(InstallRoot, this.productId);
            string manifest = PhonePath.Resolve(folder + "\\Install\\WMAppManifest.xml");
            if (folder == "" || !File.Exists(manifest))
                return;
            InstallFolder = folder + "\\Install";
            XElement app = XDocument.Load(manifest).Descendants().FirstOrDefault(e => e.Name.LocalName == "App");
            if (app == null)
                return;
            Title = (string)app.Attribute("Title") ?? Title;
            XElement icon = app.Descendants().FirstOrDefault(e => e.Name.LocalName == "IconPath");
            if (icon != null && icon.Value.Trim() != "")
                ApplicationIcon = InstallFolder + "\\" + icon.Value.Trim();
        }

        public Guid ProductID()
        {
            return productId;
        }

        public string Title { get; private set; }

        /// <summary>The phone path of the app's install folder, "" when the app isn't installed.</summary>
        public string InstallFolder { get; private set; }

        /// <summary>The phone path of the app's icon, "" when it has none.</summary>
        public string ApplicationIcon { get; private set; }
    }

    public class InstallationEvent
    {
        public bool error;
        public Application.InstallationState state;
        public uint progress;
    }

    /// <summary>A context for installing, updating or removing one app.</summary>
    public class Application
    {
        public enum InstallationState
        {
            AppNone, AppInstallProgress, AppInstallCompleted, AppUpdateProgress, AppUpdateCompleted, AppRemoveProgress, AppRemoveCompleted
        }

        readonly Guid productId;
        readonly string xapPath;
        BlockingCollection<InstallationEvent> events;
        InstallationState completed;

        public Application(Guid productId)
        {
            this.productId = productId;
        }

        /// <summary>A context for the .xap at xapPath (a phone path) to be installed as the app productId.</summary>
        public Application(string xapPath, string productId)
        {
            Guid.TryParse(productId, out this.productId);
            this.xapPath = xapPath;
        }

        public bool IsValidContext()
        {
            return productId != Guid.Empty && (xapPath == null || File.Exists(PhonePath.Resolve(xapPath)));
        }

        public bool IsInstalled()
        {
            return new ApplicationInfo(productId.ToString()).InstallFolder != "";
        }

        /// <summary>Starts unpacking the .xap; false when the context is invalid or the app is installed.</summary>
        public bool Install()
        {
            if (!IsValidContext() || xapPath == null || IsInstalled())
                return false;
            return Start(InstallationState.AppInstallProgress, InstallationState.AppInstallCompleted, Unpack);
        }

        /// <summary>Starts replacing the installed app by the .xap; its data stays.</summary>
        public bool Update()
        {
            if (!IsValidContext() || xapPath == null || !IsInstalled())
                return false;
            return Start(InstallationState.AppUpdateProgress, InstallationState.AppUpdateCompleted, Unpack);
        }

        public bool Uninstall()
        {
            if (productId == Guid.Empty || !IsInstalled())
                return false;
            return Start(InstallationState.AppRemoveProgress, InstallationState.AppRemoveCompleted, report => Remove(productId));
        }

        /// <summary>The next event of the operation started: progress, then completion or an error.</summary>
        public InstallationEvent WaitForEvent()
        {
            BlockingCollection<InstallationEvent> queue = events;
            if (queue == null)
                return new InstallationEvent { error = true, state = InstallationState.AppNone };
            InstallationEvent ev = queue.Take();
            if (ev.error || ev.state == completed)
                events = null;
            return ev;
        }

        bool Start(InstallationState progress, InstallationState completed, Action<Action<uint>> work)
        {
            if (events != null)
                return false;
            var queue = events = new BlockingCollection<InstallationEvent>();
            this.completed = completed;
            new Thread(() =>
            {
                try
                {
                    work(p => queue.Add(new InstallationEvent { state = progress, progress = p }));
                    queue.Add(new InstallationEvent { state = completed, progress = 100 });
                }
                catch (Exception)
                {
                    queue.Add(new InstallationEvent { error = true, state = progress });
                }
            }) { IsBackground = true, Name = "App registry" }.Start();
            return true;
        }

        /// <summary>Unpacks the .xap into a new install folder, then puts it in place of the old one.</summary>
        void Unpack(Action<uint> report)
        {
            string folder = AppFolder(InstallRoot, productId);
            string target = PhonePath.Resolve((folder != "" ? folder : NewFolder(InstallRoot, productId)) + "\\Install");
            string temp = target + ".new";
            if (Directory.Exists(temp))
                Directory.Delete(temp, true);
            Directory.CreateDirectory(temp);
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(PhonePath.Resolve(xapPath)))
                {
                    if (zip.GetEntry("WMAppManifest.xml") == null)
                        throw new InvalidDataException("The .xap holds no WMAppManifest.xml.");
                    int done = 0;
                    string inside = Path.GetFullPath(temp) + Path.DirectorySeparatorChar;
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        string file = Path.GetFullPath(Path.Combine(temp, entry.FullName));
                        if (file.StartsWith(inside))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(file));
                            if (entry.Name != "")
                                entry.ExtractToFile(file, true);
                        }
                        report((uint)(++done * 99 / zip.Entries.Count));
                    }
                }
                if (Directory.Exists(target))
                    Directory.Delete(target, true);
                Directory.Move(temp, target);
                string data = AppFolder(DataRoot, productId);
                Directory.CreateDirectory(PhonePath.Resolve((data != "" ? data : NewFolder(DataRoot, productId)) + "\\Data\\IsolatedStore"));
            }
            finally
            {
                if (Directory.Exists(temp))
                    Directory.Delete(temp, true);
            }
        }
    }
}
