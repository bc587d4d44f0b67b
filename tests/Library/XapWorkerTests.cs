/*
 * Tests installing, updating, launching and uninstalling a xap through XapWorker on the emulated
 * phone. Xap builds a zip holding a manifest with the product id and title. Run waits for a job's
 * completion callback and returns its state text, and TitleOf looks the app up among the visible
 * applications. Device.ProductId is set for each test and cleared in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using dorriVan;
using WindowsPhone.Host;
using Xunit;

namespace Tests.Library
{
    [Collection("phone")]
    public class XapWorkerTests
    {
        static MemoryStream Xap(Guid app, string title, int size = 0)
        {
            var ms = new MemoryStream();
            // leaveOpen true keeps the memory stream usable after the archive is disposed; size
            // zero bytes in data.bin make a larger package.
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                using (var w = new StreamWriter(zip.CreateEntry("WMAppManifest.xml").Open()))
                    w.Write("<Deployment><App ProductID=\"{" + app + "}\" Title=\"" + title + "\" /></Deployment>");
                using (var d = zip.CreateEntry("data.bin").Open())
                    d.Write(new byte[size], 0, size);
            }
            return ms;
        }

        /// <summary>Runs the job and gives the entry's state text as it completed.</summary>
        static string Run(XapEntry entry, Action<XapEntry, ActionWorkerEventHandler> job)
        {
            string done = null;
            var finished = new ManualResetEventSlim();
            job(entry, (w, e) => { done = e.EventArgs.StateInfo; finished.Set(); });
            Assert.True(finished.Wait(15000));
            return done;
        }

        static string TitleOf(Guid app)
        {
            // Gives null when no visible app has that id, which is how an uninstall is detected.
            var info = ApplicationApi.GetAllVisibleApplications().FirstOrDefault(a => a.ProductID() == app);
            return info == null ? null : info.Title;
        }

        [Fact]
        public void A_xap_of_the_store_is_installed_updated_launched_and_uninstalled()
        {
            Phone.Use();
            Device.ProductId = ManifestAppInfo.Info.ProductId;
            var told = new List<string>();
            Action<string> tell = t => told.Add(t);
            // Told collects device messages so the launch can be checked by their text.
            Device.Told += tell;
            try
            {
                var app = Guid.NewGuid();
                string file = Phone.NewFolder() + "/demo.xap";
                var entry = new XapEntry { Title = "Demo", FileName = file, Guid = app };
                Storage.I.CreateFile(file, Xap(app, "Demo"));
                Assert.Equal(Localization.wAppResources.Finished, Run(entry, XapWorker.Install));
                Assert.Equal("Demo", TitleOf(app));
                Assert.True(Phone.Until(() => entry.Installed));

                Storage.I.CreateFile(file, Xap(app, "Demo 2"));
                // Installing the same id again replaces the app, so the new manifest title shows.
                Run(entry, XapWorker.Install);
                Assert.Equal("Demo 2", TitleOf(app));

                Assert.True(XapWorker.Launch(app));
                // The launch message carries the title and the id in upper case.
                Assert.Contains(told, t => t.Contains("Demo 2") && t.Contains(app.ToString().ToUpperInvariant()));

                Run(entry, XapWorker.Uninstall);
                Assert.Null(TitleOf(app));
                Assert.False(entry.Installed);

                // A fresh install that ends while the UI thread is busy stays marked installed (its check ran before the end).
                Storage.I.CreateFile(file, Xap(app, "Demo", 20000000));
                // Install starts on the UI thread and Until is then called there, so the job ends
                // while the UI thread is occupied.
                Ui.Invoke(() => { XapWorker.Install(entry); Phone.Until(() => entry.Installed); });
                Assert.True(Ui.WaitIdle() && entry.Installed);
                Run(entry, XapWorker.Uninstall);
            }
            finally { Device.Told -= tell; Device.ProductId = null; }
        }

        [Fact]
        public void Uninstalling_an_app_not_installed_or_installing_a_missing_xap_ends_with_a_problem()
        {
            var app = Guid.NewGuid();
            string file = Phone.NewFolder() + "/other.xap";
            Device.ProductId = ManifestAppInfo.Info.ProductId;
            try
            {
                Storage.I.CreateFile(file, Xap(app, "Other"));
                var entry = new XapEntry { Title = "Other", FileName = file, Guid = app };
                // An app never installed can't be uninstalled, so the state text reports a
                // problem; a missing file does the same for install.
                Assert.Contains(Localization.wAppResources.Problem, Run(entry, XapWorker.Uninstall));
                entry.FileName = Phone.NewFolder() + "/none.xap";
                Assert.Contains(Localization.wAppResources.Problem, Run(entry, XapWorker.Install));
            }
            finally { Device.ProductId = null; }
        }
    }
}
