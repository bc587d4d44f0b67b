// Stands in for the Windows Phone platform: the phone's background transfers. A request added to the
// service downloads for real over HTTP into the app's isolated store (its DownloadLocation, which must
// lie under \shared\transfers), raising its progress and status changes on the UI thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Microsoft.Phone.BackgroundTransfer
{
    /// <summary>
    /// Only None, Transferring, Waiting and Completed exist here. The phone's enum also has Paused,
    /// Unknown and the waits for Wi-Fi and for external power, which this stub never reports.
    /// </summary>
    public enum TransferStatus { None, Transferring, Waiting, Completed = 8 }

    [Flags]
    public enum TransferPreferences { None = 0, AllowCellularAndBattery = 3 }

    public sealed class BackgroundTransferEventArgs : EventArgs
    {
        public BackgroundTransferEventArgs(BackgroundTransferRequest request) { Request = request; }
        public BackgroundTransferRequest Request { get; private set; }
    }

    public sealed class BackgroundTransferRequest
    {
        internal CancellationTokenSource Cancel;

        public BackgroundTransferRequest(Uri requestUri, Uri downloadLocation)
        {
            if (requestUri == null) throw new ArgumentNullException("requestUri");
            RequestUri = requestUri;
            DownloadLocation = downloadLocation;
            Method = "GET";
            TotalBytesToReceive = -1;
        }

        public Uri RequestUri { get; private set; }
        public Uri DownloadLocation { get; set; }
        public string Method { get; set; }
        /// <summary>
        /// This is stored but never read. The stub starts downloading at once, while the phone,
        /// given None, holds a transfer until Wi-Fi and external power are available.
        /// </summary>
        public TransferPreferences TransferPreferences { get; set; }
        public TransferStatus TransferStatus { get; internal set; }
        public Exception TransferError { get; internal set; }
        public long BytesReceived { get; internal set; }
        public long TotalBytesToReceive { get; internal set; }

        public event EventHandler<BackgroundTransferEventArgs> TransferProgressChanged;
        public event EventHandler<BackgroundTransferEventArgs> TransferStatusChanged;

        internal void Status(TransferStatus status)
        {
            TransferStatus = status;
            Raise(TransferStatusChanged);
        }

        internal void Progress() { Raise(TransferProgressChanged); }

        void Raise(EventHandler<BackgroundTransferEventArgs> h)
        {
            if (h != null) Deployment.Current.Dispatcher.BeginInvoke(() => h(this, new BackgroundTransferEventArgs(this)));
        }
    }

    public static class BackgroundTransferService
    {
        static readonly HttpClient http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        static readonly List<BackgroundTransferRequest> requests = new List<BackgroundTransferRequest>();

        /// <summary>The app's requests, until each is removed (a completed one stays).</summary>
        public static IEnumerable<BackgroundTransferRequest> Requests { get { lock (requests) return requests.ToArray(); } }

        public static void Add(BackgroundTransferRequest request)
        {
            if (request == null) throw new ArgumentNullException("request");
            if (request.DownloadLocation == null) throw new InvalidOperationException("The request has no DownloadLocation.");
            string location = request.DownloadLocation.OriginalString.Replace('\\', '/').TrimStart('/');
            if (!location.StartsWith("shared/transfers/", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("DownloadLocation must lie under /shared/transfers.", "request");
            // The phone also takes POST requests that upload a file. This stub turns down every
            // method but GET.
            if (!string.Equals(request.Method, "GET", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("The stand-in downloads only (Method GET).");
            lock (requests)
            {
                if (requests.Contains(request)) throw new InvalidOperationException("The request was already added.");
                if (requests.Count >= 5) throw new InvalidOperationException("An app may have 5 transfer requests at most.");
                requests.Add(request);
            }
            request.Cancel = new CancellationTokenSource();
            request.Status(TransferStatus.Waiting);
            Task.Run(() => Download(request, Uri.UnescapeDataString(location)));
        }

        /// <summary>Drops the request; one still transferring stops and completes with a TransferError.</summary>
        public static void Remove(BackgroundTransferRequest request)
        {
            if (request == null) throw new ArgumentNullException("request");
            lock (requests) requests.Remove(request);
            if (request.Cancel != null) request.Cancel.Cancel();
        }

        static async Task Download(BackgroundTransferRequest request, string location)
        {
            var token = request.Cancel.Token;
            try
            {
                using (var message = new HttpRequestMessage(HttpMethod.Get, request.RequestUri))
                {
                    using (var response = await http.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token))
                    {
                        if (!response.IsSuccessStatusCode)
                            throw new HttpRequestException("The server answered " + (int)response.StatusCode + " " + response.ReasonPhrase + ".");
                        request.TotalBytesToReceive = response.Content.Headers.ContentLength ?? -1;
                        request.Status(TransferStatus.Transferring);
                        using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                        using (var file = store.OpenFile(location, FileMode.Create, FileAccess.Write))
                        using (var body = await response.Content.ReadAsStreamAsync(token))
                        {
                            var buffer = new byte[64 * 1024];
                            int n;
                            while ((n = await body.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                            {
                                file.Write(buffer, 0, n);
                                request.BytesReceived += n;
                                request.Progress();
                            }
                        }
                        if (request.TotalBytesToReceive < 0) request.TotalBytesToReceive = request.BytesReceived;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                request.TransferError = new OperationCanceledException("The transfer was cancelled.");
            }
            catch (Exception ex)
            {
                request.TransferError = ex;
            }
            request.Status(TransferStatus.Completed);
        }
    }
}
