/*
 * Downloads a list of manual files one at a time, checks each against its expected SHA-256 hash,
 * and copies the verified files from their temporary path to their local path. executeFunc checks
 * that the server is reachable and starts the first pending download. Each finished transfer fires
 * completedDownload, which checks hashes, copies files and calls downloadNextManualFiles to start
 * the next pending item. When no pending item remains, ResultDL is set and the async method is
 * finished. Each item's state lives in its HasDownloaded and HasMoved fields in the shared list,
 * and each change is reported through DownloadProgressChanged with that same list.
 */
using Lorvolin.Common.AsyncFunc;
using Lorvolin.Common.DebugLog;
using Lorvolin.Common.DownloadFiles;
using Lorvolin.Common.FileOperation;
using Lorvolin.Common.HashSHA256;
using Lorvolin.Common.NetworkAvailable;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace ManualSelector.Update.Search
{
    class CDownloadManualFiles : CAsyncFunc , IDisposable
    {
        /// <summary>
        /// Handlers receive the live item list, not a copy. The percentage is 0 for state changes
        /// and is the current file's transfer progress for the throttled updates.
        /// </summary>
        public delegate void AsyncProgressChangeEventHandler(List<UpdateManualInfo> ListUpdateManualInfo, int DownloadingPercentage);
        public enum DownloadManualResult
        {
            NotOperated,
            Success,
            FailedDownload,
            NotConnectedLorvolinServer,
            OtherError,
        }
        /// <summary>
        /// Starts as NotOperated. A run sets it either to the server-failure value in executeFunc
        /// or, in downloadNextManualFiles, to Success or FailedDownload.
        /// </summary>
        public DownloadManualResult ResultDL;
        private AsyncProgressChangeEventHandler downloadProgressChanged;
        public AsyncProgressChangeEventHandler DownloadProgressChanged
        {
            get { return downloadProgressChanged; }
            set { downloadProgressChanged = value; }
        }

        /// <summary>
        /// Input list filled by the caller. executeFunc points the private list at this object, so
        /// the status changes made during the run show up here.
        /// </summary>
        public List<UpdateManualInfo> ListUpdateManualInfo = new List<UpdateManualInfo>();

        private List<UpdateManualInfo> listUpdateManualInfo = new List<UpdateManualInfo>();

        private CDownloadFiles dlClient;
        /// <summary>
        /// Last percentage reported for the current file, used to hold back progress callbacks
        /// until the transfer has advanced by at least 10.
        /// </summary>
        private int preDownloadingPercentage;

        public CDownloadManualFiles()
        {
            ListUpdateManualInfo = new List<UpdateManualInfo>();
            ListUpdateManualInfo.Clear();
            ResultDL = DownloadManualResult.NotOperated;
            listUpdateManualInfo = new List<UpdateManualInfo>();
            listUpdateManualInfo.Clear();
        }

        /// <summary>
        /// After this, a later download creates a new client and attaches its handlers again.
        /// </summary>
        public void Dispose()
        {
            if (dlClient != null)
                dlClient.Dispose();
            dlClient = null;
        }

        protected override void executeFunc()
        {
            cDebLog.OutWithTag(this, CDebugLog.LOG_INFO, "executeFunc function executed on thread {0}.",
                               Thread.CurrentThread.ManagedThreadId);
            listUpdateManualInfo.Clear();
            // From here both fields refer to the same list, so every state write below is visible
            // through ListUpdateManualInfo.
            listUpdateManualInfo = this.ListUpdateManualInfo;
            var cNetwork = new CNetworkAvailable();
            // If the server check fails, nothing is downloaded and the result is
            // NotConnectedLorvolinServer.
            if (!cNetwork.IsInternetConnectedCheckByHttp(AppConstants.ASKPC_SERVER_LOOT))
            {
                cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, "Failed : Could not connect {0}.", AppConstants.ASKPC_SERVER_LOOT);
                ResultDL = DownloadManualResult.NotConnectedLorvolinServer;
                finallyAsyncMethod();
                return;
            }
            // Starts at most one transfer and returns; the rest of the run continues from
            // completedDownload. If no item is pending, this call already sets ResultDL and
            // finishes the async method.
            downloadNextManualFiles();
            notifyDownloadProgress(listUpdateManualInfo, 0);
            return;
        }

        private void downloadNextManualFiles()
        {
            cDebLog.OutWithTag(this, CDebugLog.LOG_INFO, "downloadNextManualFiles function executed on thread {0}.", Thread.CurrentThread.ManagedThreadId);
            // An item whose HasDownloaded is Cancel has not been tried yet. The first one that
            // starts becomes Operating and the method returns, so only one transfer runs at a
            // time. An item whose start fails is marked Failed and the loop moves on.
            foreach (UpdateManualInfo manuInfo in listUpdateManualInfo)
            {
                if (manuInfo.HasDownloaded == MANUUPDATE_RESULT.Cancel)
                {
                    if (startDownloadManualFile(manuInfo.DownloadPath, manuInfo.TempPath))
                    {
                        manuInfo.HasDownloaded = MANUUPDATE_RESULT.Operating;
                        notifyDownloadProgress(listUpdateManualInfo, 0);
                        return;
                    }
                    else
                    {
                        manuInfo.HasDownloaded = MANUUPDATE_RESULT.Failed;
                        notifyDownloadProgress(listUpdateManualInfo, 0);
                    }
                }
            }
            // Reached only when no item is left at Cancel. The run succeeds only if every item was
            // both downloaded and moved, so an empty list gives Success. An item whose HasMoved is
            // still Cancel, for example because its temp file was missing, gives FailedDownload.
            ResultDL = DownloadManualResult.Success;
            foreach (UpdateManualInfo manuInfo in listUpdateManualInfo)
            {
                if(manuInfo.HasDownloaded != MANUUPDATE_RESULT.Success || manuInfo.HasMoved != MANUUPDATE_RESULT.Success)
                {
                    ResultDL = DownloadManualResult.FailedDownload;
                    break;
                }
            }
            finallyAsyncMethod();
            return;
        }

        private bool startDownloadManualFile(string srcPath, string destPath)
        {
            cDebLog.OutWithTag(this, CDebugLog.LOG_INFO, "startDownloadManualFile function executed on thread {0}.", Thread.CurrentThread.ManagedThreadId);
            // The client is created once and its two handlers are attached once, so later files
            // reuse it without getting duplicate events.
            if (dlClient == null)
            {
                dlClient = new CDownloadFiles();
                dlClient.DownloadFinished += new AsyncCompletedEventHandler(completedDownload);
                dlClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(progressChangedDownload);
            }
            // Reset for each file so the 10% throttle starts again from zero.
            preDownloadingPercentage = 0;
            System.Uri uri = null;

            // A source path that is not a valid absolute URI is treated as a failed start instead
            // of letting the exception escape.
            try
            {
                uri = new System.Uri(srcPath);
            }
            catch
            {
                cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, "startDownloadManualFile failed : Could not convert to uri. src={0}, dest={1}.", srcPath, destPath);
                return false;
            }
            if (dlClient.StartDownload(uri, destPath))
            {
                cDebLog.OutWithTag(this, CDebugLog.LOG_INFO, "startDownloadManualFile succeeded: src={0}, dest={1}.", srcPath, destPath);
                return true;
            }
            cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, "startDownloadManualFile failed. : src={0}, dest={1}.",   srcPath, destPath);
            return false;
        }


        private void completedDownload(object sender, AsyncCompletedEventArgs e)
        {
            // Cancelled and failed transfers are only logged here. The hash check below sets the
            // item's state from the temp file's contents alone.
            if (e.Cancelled)
                cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, "Download canceled.");
            else if (e.Error != null) 
                cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, "Download failed.");
            else
                cDebLog.OutWithTag(this, CDebugLog.LOG_INFO, "Download completed.");
            // The order matters. Hashes are checked before copying so only verified files are
            // moved, and downloadNextManualFiles comes last because it may start another transfer
            // or end the run.
            checkDownloadResult();
            notifyDownloadProgress(listUpdateManualInfo, 0);
            moveTempFilesToLocalPath();
            downloadNextManualFiles();
        }

        
        private void progressChangedDownload(object sender, DownloadProgressChangedEventArgs e)
        {
            // Notify to AppUpdate file transfer progress and move to screen update every 10%
            if (preDownloadingPercentage + 10 <= e.ProgressPercentage)
            {
                // Example: with a previous value of 0, an event at 7% is ignored, 12% is reported
                // and stored, and the next report needs 22% or more.
                preDownloadingPercentage = e.ProgressPercentage;
                notifyDownloadProgress(listUpdateManualInfo, e.ProgressPercentage);
            }
        }

        private void checkDownloadResult()
        {
            cDebLog.OutWithTag(this, CDebugLog.LOG_INFO, "checkDownloadResult().");
            foreach (UpdateManualInfo manuInfo in listUpdateManualInfo)
            {
                // Only the item just transferred is Operating at this point, because items are
                // started one at a time.
                if (manuInfo.HasDownloaded == MANUUPDATE_RESULT.Operating)
                {
                    string hash = "";
                    CHashSHA256 cHash = new CHashSHA256();
                    if (cHash.GetHashFromFile(manuInfo.TempPath, ref hash))
                    {
                        cDebLog.OutWithTag(this, CDebugLog.LOG_INFO, "downloaded file hash={0}, manuInfo.FileHush={1}.", hash, manuInfo.FileHush);
                        // This is an exact, case-sensitive string comparison, so FileHush must use
                        // the same text format and letter case that CHashSHA256 produces.
                        if (manuInfo.FileHush == hash)
                            manuInfo.HasDownloaded = MANUUPDATE_RESULT.Success;
                        else
                        {
                            cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, "checkDownloadResult() Failed.");
                            cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, "Hash is not matched. \n\tdownloaded file hash={0}.\n\tmanuInfo.FileHush={1}.", hash, manuInfo.FileHush);
                            manuInfo.HasDownloaded = MANUUPDATE_RESULT.Failed;
                        }
                        
                    }
                    else
                    {
                        cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, "checkDownloadResult() Failed.");
                        cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, "Failed get hash value from downloaded file.");
                        manuInfo.HasDownloaded = MANUUPDATE_RESULT.Failed;
                    }
                }
                // Setting HasMoved to Quit marks a failed item as never to be moved, so it can't
                // be picked up by the copy step.
                if (manuInfo.HasDownloaded == MANUUPDATE_RESULT.Failed)
                    manuInfo.HasMoved = MANUUPDATE_RESULT.Quit;
            }
        }

        private void moveTempFilesToLocalPath()
        {
            cDebLog.OutWithTag(this, CDebugLog.LOG_INFO, "moveTempFilesToLocalPath().");
            foreach (UpdateManualInfo manuInfo in listUpdateManualInfo)
            {
                // Copies only verified items that have not been moved yet. Items whose HasMoved is
                // already Success or Failed are left alone, so calling this after each download
                // never copies a file twice.
                if (manuInfo.HasDownloaded == MANUUPDATE_RESULT.Success)
                {
                    if (manuInfo.HasMoved == MANUUPDATE_RESULT.Cancel)
                    {
                        // If the temp file is missing, HasMoved stays Cancel and the item makes
                        // the final result FailedDownload.
                        if (CFileOperate.FileExists(manuInfo.TempPath))
                        {
                            if (moveManualFile(manuInfo.TempPath, manuInfo.LocalPath))
                            {
                                manuInfo.HasMoved = MANUUPDATE_RESULT.Success;
                                notifyDownloadProgress(listUpdateManualInfo, 0);
                            }
                            else
                                manuInfo.HasMoved = MANUUPDATE_RESULT.Failed;
                        }
                    }
                }
            }
        }

        private bool moveManualFile(string srcFile, string destFile)
        {
            cDebLog.OutWithTag(this, CDebugLog.LOG_INFO, "copyManualFile() : \n\tsrc={0}, \n\tdest={1}.", srcFile, destFile);
            // Each failed copy except the last shows a modal message asking for the manual file to
            // be closed, then tries again. Example with COPY_TRY_MAX = 3: failures on tries 0 and
            // 1 each show the dialog, and a failure on try 2 returns false without one. The temp
            // file is copied, not moved, so it stays in place.
            for (int copyTryCount = 0; copyTryCount < AppConstants.COPY_TRY_MAX; copyTryCount++)
            { 
                if (CFileOperate.CopyFile(srcFile, destFile, true))
                {
                    cDebLog.OutWithTag(this, CDebugLog.LOG_INFO, "copyManualFile() Succeeded.");
                    return true;
                }
                else if (copyTryCount < AppConstants.COPY_TRY_MAX - 1)
                {
                    // Copy may fail because another process is accessing the manual file. So retry until the max number of times
                    using (var cF = new AppMsgBoxForm(Properties.Resources.CloseManualFile))
                    {
                        cF.ShowDialog();
                    }
                }
            }
            cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, "copyManualFile() Failed.: \n\tsrc={0}, \n\tdest={1}.", srcFile, destFile);
            return false;
        }


        private void notifyDownloadProgress(List<UpdateManualInfo> ListUpdateManualInfo , int DownloadingPercentage)
        {
            // The callback runs synchronously on whichever thread reported the change.
            if (downloadProgressChanged != null)
                downloadProgressChanged(ListUpdateManualInfo, DownloadingPercentage);
        }
    }

}
