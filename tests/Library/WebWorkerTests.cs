/*
 * Drives WebWorker downloads against a throwaway local HTTP server that answers one request and
 * closes. Download names a new .xap path under the server URL, starts the worker through the
 * shared ActionWorkers and signals an event when the completion callback runs. Each test then
 * waits on that event and checks the worker state, the entry's state text and the stored file.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using dorriVan;
using Xunit;

namespace Tests.Library
{
    [Collection("phone")]
    public class WebWorkerTests
    {
        /// <summary>A one-request HTTP server on 127.0.0.1: the status and body given; stall keeps the
        /// connection open after the first bytes of a longer body; unsized sends no Content-Length.</summary>
        static string Serve(int status, byte[] body, bool stall = false, bool unsized = false)
        {
            // Port 0 lets the system choose a free port, which is read back below for the URL.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            Task.Run(() =>
            {
                using (var c = server.AcceptTcpClient())
                {
                    var net = c.GetStream();
                    var head = new StringBuilder();
                    while (!head.ToString().EndsWith("\r\n\r\n")) head.Append((char)net.ReadByte());
                    // With stall the header promises a million bytes but only the body is sent, so
                    // the client keeps waiting; unsized leaves out Content-Length so the size is
                    // unknown.
                    var h = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " X\r\n" + (unsized ? "" : "Content-Length: " + (stall ? 1000000 : body.Length) + "\r\n") + "Connection: close\r\n\r\n");
                    net.Write(h, 0, h.Length);
                    net.Write(body, 0, body.Length);
                    if (stall) Thread.Sleep(15000);
                }
                server.Stop();
            });
            return "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/";
        }

        readonly ActionWorkers workers = new ActionWorkers();

        ActionEntry Download(string url, out WebWorker worker, out ManualResetEventSlim done)
        {
            var entry = new ActionEntry { Title = "app", Url = url + Phone.NewFolder() + ".xap" };
            worker = new WebWorker(entry, Storage.I, "dl", enWebWorker.DownloadFile);
            // Out parameters can't be used inside a lambda, so the callback captures the local
            // copy.
            var finished = done = new ManualResetEventSlim();
            workers.Start(entry, worker, (s, e) => finished.Set());
            return entry;
        }

        [Fact]
        public void A_file_is_downloaded_into_the_store()
        {
            var body = Encoding.UTF8.GetBytes("xap bytes");
            WebWorker w; ManualResetEventSlim done;
            var entry = Download(Serve(200, body), out w, out done);

            Assert.True(done.Wait(15000));
            Assert.Equal(enActionState.Done, w.State);
            Assert.StartsWith("dl/", entry.FileName.Replace('\\', '/'));
            Assert.Equal("xap bytes", Storage.I.GetTextFromFile(entry.FileName));

            int least = 0;
            entry = Download(Serve(200, body, unsized: true), out w, out done);
            // least starts at 0 and only goes lower, so the check below fails if any progress
            // report without a known length gives a negative percentage.
            w.ActionProgress += (s, e) => least = Math.Min(least, e.EventArgs.Percentage);
            Assert.True(done.Wait(15000));
            Assert.Equal(enActionState.Done, w.State);
            Assert.Equal(0, least);
        }

        [Fact]
        public void A_server_error_ends_the_worker_with_the_error_and_no_file()
        {
            WebWorker w; ManualResetEventSlim done;
            var entry = Download(Serve(404, new byte[0]), out w, out done);

            Assert.True(done.Wait(15000));
            Assert.Equal(enActionState.Error, w.State);
            Assert.Contains("404", entry.EventArgs.StateInfo);
            Assert.False(Storage.I.FileExist(entry.FileName));
        }

        [Fact]
        public void A_cancelled_download_ends_as_canceled()
        {
            WebWorker w; ManualResetEventSlim done;
            var entry = Download(Serve(200, new byte[1000], true), out w, out done);
            // Cancel is sent only once the state text shows the download has begun.
            Assert.True(Phone.Until(() => entry.EventArgs.StateInfo.StartsWith("Downloading ")));

            workers.Cancel(entry);
            Assert.True(done.Wait(15000));
            Assert.Equal(Localization.wAppResources.Canceled, entry.EventArgs.StateInfo);
            Assert.False(Storage.I.FileExist(entry.FileName));
        }
    }
}
