/*
 * Downloads one file through the phone's background transfer service and reports progress, errors
 * and completion through the ActionWorker base. The constructor fixes the target file name, then
 * either reuses a queued transfer whose download location ends in the same name or builds a new
 * request, and subscribes to that request's events. Start with DownloadFile queues the request, or
 * finishes at once if a matching transfer has already completed. Progress events are scaled by the
 * StartPercentage–EndPercentage range. On completion the transfer is removed from the service and
 * the file is moved next to the target with a .xap extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Phone.BackgroundTransfer;
using System.Threading;
using Localization;

namespace dorriVan
{
    /// <summary>
    /// Работа с интернетом
    /// </summary>
    public class WebWorker : ActionWorker<enWebWorker>
    {
        private Storage stg;
        private string relPath;
        private BackgroundTransferRequest webRequest;
        /// <summary>
        /// Bare file name of the target. Transfers in the service are matched to this worker by
        /// this name alone, so two workers with the same file name find the same transfer.
        /// </summary>
        private string downloadFile = "";
        /// <summary>
        /// Target path with a .tmp extension, set when the download starts; Completed derives the
        /// final .xap path from it.
        /// </summary>
        private string tempFile = "";

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="actionEntry">Параметры</param>
        /// <param name="storage">Хранилище</param>
        /// <param name="relativePath">Относительный путь; куда сохранять скачанный файл</param>
        /// <param name="defaultActionType">Тип действия</param>
        public WebWorker(ActionEntry actionEntry, Storage storage, string relativePath, Enum defaultActionType ) : base(actionEntry, defaultActionType)
        {
            // Progress covers the full 0–100 range unless a caller narrows it afterwards.
            StartPercentage = 0;
            EndPercentage = 100;
            stg = storage;
            relPath = relativePath;
            UnzipAfterDownload = false;
            // SetFileName must run before downloadFile is read, because it may fill in
            // ActionEntry.FileName.
            SetFileName(actionEntry.Url);
            downloadFile = Path.GetFileName(actionEntry.FileName);
            // GetWebRequest reads downloadFile, so that field is set first. A null result
            // (creation failed and was logged) leaves the worker with no event handlers attached.
            webRequest = GetWebRequest(actionEntry.Url); //create request
            if (webRequest != null)
            {
                webRequest.TransferProgressChanged += new EventHandler<BackgroundTransferEventArgs>(webRequest_TransferProgressChanged);
                webRequest.TransferStatusChanged += new EventHandler<BackgroundTransferEventArgs>(webRequest_TransferStatusChanged);
            }
        }

        private BackgroundTransferRequest GetWebRequest(string url)
        {
            try
            {
                // A transfer already queued for the same file name is reused rather than queued a
                // second time.
                var request = GetWebRequestById(downloadFile);
                if (request != null) return request;

                // Blocks the calling thread, checking once a second, while five or more transfers
                // are in the service queue.
                while ((BackgroundTransferService.Requests.Count() >= 5)) { Thread.Sleep(1000); }

                // The transfer downloads under shared/transfers; later matching relies only on the
                // file name part of this path.
                Uri dl = new Uri("shared/transfers/" + downloadFile, UriKind.RelativeOrAbsolute);
                request = new BackgroundTransferRequest(new Uri(url, UriKind.RelativeOrAbsolute), dl);
                request.Method = "GET";
                // Lets the transfer run over cellular data and on battery power.
                request.TransferPreferences = TransferPreferences.AllowCellularAndBattery;
                return request;
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                return null;
            }
        }

        private BackgroundTransferRequest GetWebRequestById(string downloadFile)
        {
            try
            {
                foreach (var req in BackgroundTransferService.Requests)
                {
                    // Spaces in the stored location may appear as %20, so they are restored before
                    // the comparison with the bare file name.
                    if (Path.GetFileName(req.DownloadLocation.OriginalString.Replace("%20", " ")) == downloadFile) return req;
                }
                return null;
            }
            catch(Exception e)
            {
                wLogger.I.Exception = e;
                return null;
            }
        }

        private void RemoveTransferRequest(string downloadFile)
        {
            // Looks the transfer up again by name. Any failure of the removal is logged and
            // swallowed.
            var request = GetWebRequestById(downloadFile);
            try
            {
                BackgroundTransferService.Remove(request);
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }
        }

        /// <summary>
        /// Распаковать архив после скачивания
        /// </summary>
        public bool UnzipAfterDownload { get; set; }
        /// <summary>
        /// Скачать файл с параметрами указанными в конструкторе
        /// </summary>
        protected void DownloadFileAsync()
        {
            // Only acts while the worker is InProgress; in any other state the call does nothing.
            if (State == enActionState.InProgress)
            {
                Uri uri = new Uri(ActionEntry.Url, UriKind.RelativeOrAbsolute);

                // The target folder in storage is created on demand.
                if (stg.DirectoryExist(relPath) == false) stg.CreateDirectory(relPath);
                ActionEntry.EventArgs.Action = enWebWorker.DownloadFile;

                try
                {
                    OnActionProgress(1, "Downloading");
                    // For FileName "apps/game.zip" the temp path is "apps/game.tmp", and any file
                    // already there is deleted.
                    tempFile = Path.ChangeExtension(ActionEntry.FileName, "tmp");

                    if (stg.FileExist(tempFile))
                    {
                        stg.DeleteFile(tempFile);
                    }

                    // If the service already holds this file's transfer, it is not added again. A
                    // completed transfer is finished right away, and one that is still running is
                    // left alone here.
                    var wR = GetWebRequestById(downloadFile);
                    if (wR == null)
                        BackgroundTransferService.Add(webRequest);
                    else
                    {
                        if (wR.TransferStatus == TransferStatus.Completed)
                            Completed(wR);
                    }
                }
                catch (Exception ex)
                {
                    OnActionError(ex);
                }
            }
        }

        /// <summary>
        /// Установить имя файла по умолчанию, если это не задано вручную
        /// </summary>
        /// <param name="url">адрес файла из которого будет взято имя</param>
        private void SetFileName(string url)
        {
            Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);
            // An empty FileName is replaced by the URL's last path segment under the storage root
            // and relPath. For example, .../files/game.zip with relPath "apps" gives
            // <root>/apps/game.zip.
            if (ActionEntry.FileName == "")
            {
                string f = Path.GetFileName(uri.LocalPath);
                ActionEntry.FileName = Path.Combine(stg.RootDirectory, Path.Combine(relPath, f));
            }
            // A name without an extension is treated as a folder, and the name returned by
            // ActionEntry.GetFileNameFromUrl is appended to it.
            if (Path.HasExtension(ActionEntry.FileName) == false)
            {
                ActionEntry.FileName = Path.Combine(ActionEntry.FileName, ActionEntry.GetFileNameFromUrl());
            }
        }

        void webRequest_TransferProgressChanged(object sender, BackgroundTransferEventArgs e)
        {
            try
            {
                if (e.Request.TransferStatus == TransferStatus.Transferring)
                {
                    // A pending cancel is acted on at the next progress event: the transfer is
                    // removed instead of progress being reported.
                    if(State == enActionState.Canceling)
                    {
                        CancelAsync();
                    }
                    else
                    {
                        // For 5,000 of 20,000 bytes: 5000 / (20000 / 100) = 25, and with the 0–100
                        // range the next line reports 25. An unknown total size reports 0.
                        int percentComplete = e.Request.TotalBytesToReceive > 0 ? Convert.ToInt32((e.Request.BytesReceived / ( e.Request.TotalBytesToReceive / 100f))) : 0;
                        int progressPercentage = Convert.ToInt32((EndPercentage - StartPercentage) / 100.0 * percentComplete);
                        OnActionProgress(progressPercentage, string.Format("Downloading {0}%", (progressPercentage).ToString()));
                    }
                    
                }
            }
            catch (Exception ex)
            {
                ActionEntry.EventArgs.Exception = ex;
                OnActionError(ex);
            }
        }

        private void CancelAsync()
        {
            try
            {
                // Cancels by removing the transfer from the service; errors are logged rather than
                // raised.
                var wR = GetWebRequestById(downloadFile);
                if (wR != null)
                    BackgroundTransferService.Remove(wR);
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }
        }

        void webRequest_TransferStatusChanged(object sender, BackgroundTransferEventArgs e)
        {
            try
            {
               // The service reports both success and failure with the Completed status, and
               // Completed tells them apart by TransferError.
               if (e.Request.TransferStatus == TransferStatus.Completed)
               {
                   Completed(e.Request);
               }
            }
            catch (Exception ex)
            {
                OnActionError(ex);
            }
        }

        void Completed(BackgroundTransferRequest brt)
        {
            try
            {
                // The transfer is removed first, so a later start no longer finds it by name.
                RemoveTransferRequest(downloadFile);

                if (brt.TransferError != null)
                {
                    stg.DeleteFile(brt.DownloadLocation.OriginalString);
                    // A failure that occurs while cancelling is reported with the localized
                    // Canceled text instead of the transfer's own error message.
                    var msg = State == enActionState.Canceling ? Localization.wAppResources.Canceled : brt.TransferError.Message;
                    OnActionError(new Exception(msg));
                    return;
                }
                else
                {
                    OnActionProgress(90, Localization.wAppResources.Downloaded);
                    // The downloaded file goes to the temp path with a .xap extension, e.g.
                    // apps/game.tmp becomes apps/game.xap.
                    stg.MoveFile(brt.DownloadLocation.OriginalString, Path.ChangeExtension(tempFile, ".xap"));
                    ActionEntry.EventArgs.StateInfo = Localization.wAppResources.Downloaded;
                    OnActionCompleted(enActionState.Done);
                }
            }
            catch (Exception ex)
            {
                OnActionError(ex);
            }
            
        }

        public int StartPercentage { get; set; }
        public int EndPercentage { get; set; }



        /// <summary>
        /// Only enWebWorker.DownloadFile starts any work. Casting an action type from another enum
        /// throws, and that is reported as an action error.
        /// </summary>
        protected override void Start(Enum actionType)
        {
            try
            {
                enWebWorker at = (enWebWorker)actionType;
                if (at == enWebWorker.DownloadFile)
                {
                    OnActionProgress(1, "Downloading");
                    DownloadFileAsync();
                }
            }
            catch (Exception ex)
            {
                OnActionError(ex);
            }
        }

        /// <summary>
        /// Returns true unless CancelAsync throws, and CancelAsync already logs its own errors.
        /// </summary>
        protected override bool Stop()
        {
            try
            {
                CancelAsync();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Detaches the event handlers and drops the request; a queued transfer stays in the
        /// service.
        /// </summary>
        public override void Dispose()
        {
            if (webRequest != null)
            {
                webRequest.TransferProgressChanged -= webRequest_TransferProgressChanged;
                webRequest.TransferStatusChanged -= webRequest_TransferStatusChanged;
                webRequest = null;
            }
        }


        public string AppStoreQuery { get; set; }
    }
}
