/*
 * Finds which manual files need updating by downloading an update-info XML file, keeping the
 * entries for the running OS and then filtering them against the files already on disk. A subclass
 * supplies only the remote path, through setUpdateInfoFile. Work starts in executeFunc and runs
 * through startDownloadUpdateInfoFile. When the download finishes, the
 * completedDownloadUpdateInfoFile event handler continues the work: searchUpdateManual calls
 * getListForCurrentOS_fromUpdateManualInfoFile and then filters the result. Every exit path stores
 * one SearchResult through finallySearchUpdate. Callers then read the outcome and the filtered
 * list with GetResult.
 */
using Lorvolin.Common.DebugLog;
using Lorvolin.Common.AsyncFunc;
using Lorvolin.Common.DownloadFiles;
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;

using Lorvolin.Common.NetworkAvailable;
using Lorvolin.Common.FileOperation;
using Lorvolin.Common.HashSHA256;
using Lorvolin.Common.WinVersion;

namespace ManualSelector.Update.Search
{
    abstract class CSearchUpdate : CAsyncFunc, IDisposable
    {
        /// <summary>
        /// Outcome of one search. NotFound covers both a missing download path and the case where
        /// no file needs updating.
        /// </summary>
        public enum SearchResult
        {
            NotFound,
            Found,
            FailedSearch,
            NotConnectedLorvolinServer,
            OtherError,
        }

        /// <summary>
        /// Created on the first download and reused for later runs. Dispose releases it and sets it
        /// to null, so the next run builds a new client and attaches the handler again.
        /// </summary>
        private CDownloadFiles dlClient;

        protected abstract string setUpdateInfoFile();

        /// <summary>
        /// Starts empty and is replaced only when searchUpdateManual finds at least one file to
        /// update. Otherwise GetResult still returns the earlier list.
        /// </summary>
        private List<UpdateManualInfo> listUpdateManualInfo { get; set; }

        /// <summary>
        /// Set during startDownloadUpdateInfoFile, and read again by the XML loader after the
        /// download finishes.
        /// </summary>
        private string localPathUpdateInfoXml { get; set; }

        /// <summary>
        /// Before any search ends, this reads NotFound, because an enum field defaults to its zero
        /// member.
        /// </summary>
        public SearchResult searchResult { get; set; }

        public CSearchUpdate()
        {
            this.listUpdateManualInfo = new List<UpdateManualInfo>();
            this.listUpdateManualInfo.Clear();
        }

        /// <summary>
        /// 非同期処理メソッド内からは直接しない
        /// </summary>
        public void Dispose()
        {
            if (this.dlClient != null)
            {
                this.dlClient.Dispose();
            }
            this.dlClient = null;
        }

        /// <summary>
        /// Hands back the object's own list, not a copy. Because List is a reference type, changes
        /// made by the caller also change this instance's list.
        /// </summary>
        public SearchResult GetResult(ref List<UpdateManualInfo> ListUpdateManualInfo)
        {
            ListUpdateManualInfo = this.listUpdateManualInfo;
            return this.searchResult;
        }

        protected override void executeFunc()
        {
            // 非同期処理の定義
            // ここは非同期処理スレッド上で呼び出される

            this.startDownloadUpdateInfoFile();
        }

        /// <summary>
        /// 非同期処理に対応して処理する関数
        /// </summary>
        private void finallySearchUpdate(SearchResult result)
        {
            // The result is stored before finallyAsyncMethod runs, so it is already set when that
            // method executes.
            this.searchResult = result;
            this.finallyAsyncMethod();
        }

        private void startDownloadUpdateInfoFile()
        {
            cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_INFO, "startDownloadUpdateInfoFile function executed on thread {0}.", Thread.CurrentThread.ManagedThreadId);

            // 更新情報ファイルのダウンロードパスを取得
            string remotePath = this.setUpdateInfoFile();
            // An empty or blank path ends the search as NotFound, not FailedSearch.
            if (String.IsNullOrEmpty(remotePath) || String.IsNullOrWhiteSpace(remotePath))
            {
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR,
                    "startDownloadUpdateInfoFile failed : Could not get update info file download path.");
                this.finallySearchUpdate(SearchResult.NotFound);
                return;
            }

            // サーバに接続できるかチェック
            CNetworkAvailable cNetwork = new CNetworkAvailable();
            // The network check runs before any file work, so an unreachable server is reported as
            // its own result.
            if (cNetwork.IsInternetConnectedCheckByHttp(AppConstants.ASKPC_SERVER_LOOT) == false)
            {
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR,
                    "Failed : Could not connect {0}.", AppConstants.ASKPC_SERVER_LOOT);
                this.finallySearchUpdate(SearchResult.NotConnectedLorvolinServer);
                return;
            }

            // ローカルファイル設定
            try
            {
                // The local copy keeps only the file name of the remote path and is placed in the
                // log folder. For example, a remote path ending in update.xml is saved as
                // update.xml inside APP_LOG_FOLDER_PATH.
                this.localPathUpdateInfoXml = Path.Combine(
                    AppConstants.APP_LOG_FOLDER_PATH, Path.GetFileName(remotePath));
            }
            catch (ArgumentNullException ex)
            {
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR,
                    "{0} : {1}", ex.ToString(), ex.Message);
                this.finallySearchUpdate(SearchResult.FailedSearch);
                return;
            }
            catch (ArgumentException ex)
            {
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR,
                    "{0} : {1}", ex.ToString(), ex.Message);
                this.finallySearchUpdate(SearchResult.FailedSearch);
                return;
            }

            cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR,
                "Update Info File's download info : \n\tsrc={0}\n\tdest={1}", remotePath, this.localPathUpdateInfoXml);

            // ダウンロード開始
            Uri uriPath = null;
            try
            {
                // The Uri constructor throws on a relative or malformed string. The bare catch
                // turns any such exception into FailedSearch.
                uriPath = new Uri(remotePath);
            }
            catch
            {
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR,
                    "startDownloadUpdateInfoFile failed : Update info file's download path is invalid.");
                this.finallySearchUpdate(SearchResult.FailedSearch);
                return;
            }

            // The handler is attached only when the client is created, so a reused client never
            // gets the same handler twice.
            if (this.dlClient == null)
            {
                this.dlClient = new CDownloadFiles();
                this.dlClient.DownloadFinished += new AsyncCompletedEventHandler(completedDownloadUpdateInfoFile);
            }
            // True means only that the download has started. The result comes later through
            // DownloadFinished, so this path does not call finallySearchUpdate on success.
            if (this.dlClient.StartDownload(uriPath, this.localPathUpdateInfoXml))
            {
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_INFO, "startDownloadUpdateInfoFile succeeded.");
            }
            else
            {
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR, "startDownloadUpdateInfoFile failed.");
                this.finallySearchUpdate(SearchResult.FailedSearch);
            }
        }

        private void completedDownloadUpdateInfoFile(object sender, AsyncCompletedEventArgs e)
        {
            // Cancellation is checked before the error. Both end as FailedSearch, and only a clean
            // download goes on to read the XML.
            if (e.Cancelled == true)
            {
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR, "Download canceled.");
                this.finallySearchUpdate(SearchResult.FailedSearch);
            }
            else if (e.Error != null)
            {
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR, "Download failed.");
                this.finallySearchUpdate(SearchResult.FailedSearch);
            }
            else
            {
                // ダウンロード完了
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_INFO, "Download succeeded.");
                // False here also covers an unreadable XML file or a missing entry for this OS,
                // and all of these are reported as NotFound.
                bool find = this.searchUpdateManual();
                if (!find)
                {
                    this.finallySearchUpdate(SearchResult.NotFound);
                }
                else
                {
                    this.finallySearchUpdate(SearchResult.Found);
                }
            }
        }

        private bool searchUpdateManual()
        {
            List<UpdateManualInfo> list = new List<UpdateManualInfo>();
            // The empty list created above is replaced by the matching OS entry's own list when
            // the lookup succeeds.
            bool listRes = getListForCurrentOS_fromUpdateManualInfoFile(ref list);
            if (listRes == false)
            {
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR,
                    "searchUpdateManual() failed : Could not get update info for current OS.");
                return false;
            }

            // 特殊パスを変換
            foreach (UpdateManualInfo info in list)
            {
                // Entries are changed in place, so the existence and hash checks below use the
                // converted paths.
                info.LocalPath = ConvertSpetialPath.Convert(info.LocalPath);
                info.DownloadPath = ConvertSpetialPath.Convert(info.DownloadPath);
            }

            // アップデートリストに対して、目的ファイルがあるもの限定リスト化＆ハッシュ値のチェックでリストを抽出
            cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR, "Update list {0}.", list.Count);

            // hit if there is not local file
            for (int i = list.Count - 1; i >= 0; i--)
            {
                // Both loops run backwards so that RemoveAt does not shift items not yet visited.
                // With three items, removing index 2 still leaves indexes 1 and 0 valid.
                if (list[i].OnlyIfOriginalExist && CFileOperate.FileExists(list[i].LocalPath) == false)
                {
                    cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR, "Not update this file : There is not local file. \n\tLocal path = {0}", list[i].LocalPath);
                    list.RemoveAt(i);
                }
            }

            // hit if there already be newest file
            for (int i = list.Count - 1; i >= 0; i--)
            {
                string localHash = "";
                string localFileName = Path.GetFileName(list[i].LocalPath);
                // The local file is hashed from a copy under the chack_hash subfolder, and that
                // copy is deleted afterwards. If the copy fails, for example because the local
                // file is missing, the entry is kept as needing an update.
                string tempLocalPath = Path.Combine(AppConstants.TEMP_FOLDER_PATH, "chack_hash", localFileName);
                if (CFileOperate.CopyFile(list[i].LocalPath, tempLocalPath, true))
                {
                    CHashSHA256 cHashSHA256 = new CHashSHA256();
                    if (cHashSHA256.GetHashFromFile(tempLocalPath, ref localHash))
                    {
                        // This uses ==, which is an exact, case-sensitive comparison. FileHush
                        // must match the text produced by GetHashFromFile character for character
                        // before the entry is dropped.
                        if (list[i].FileHush == localHash)
                        {
                            cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR, "Not update this file : There already be newest file. \n\tLocal path = {0}", list[i].LocalPath);
                            list.RemoveAt(i);
                        }
                    }
                    CFileOperate.DeleteFile(tempLocalPath);
                }
            }

            if (list.Count > 0)
            {
                this.listUpdateManualInfo = list;
                return true;
            }
            else
            {
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR, "There is no file to update.");
                return false;
            }
        }

        /// <summary>
        /// Returns false if the XML cannot be loaded or no entry matches. When several entries
        /// share the same TargetOS, only the first one is used.
        /// </summary>
        private bool getListForCurrentOS_fromUpdateManualInfoFile(ref List<UpdateManualInfo> refListForCurrentOS)
        {
            UpdateManualInfo_XmlSerializer cUpdateManualInfo_XmlSerializer = new UpdateManualInfo_XmlSerializer();

            // マニュアル更新情報ファイルから更新情報リストを取得
            List<DataForAnyOS_UpdateManualInfo> list = new List<DataForAnyOS_UpdateManualInfo>();
            if (cUpdateManualInfo_XmlSerializer.LoadUpdateListFile(
                this.localPathUpdateInfoXml, ref list) == false)
            {
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR,
                    "getUpdateManualInfo_forCurrentOS failed : UpdateManualInfo file could not read.");
                return false;
            }

            // OSを調べて取得対象を決める
            CWinVersion cWinVersion = new CWinVersion();

            foreach (DataForAnyOS_UpdateManualInfo info in list)
            {
                if (info.TargetOS == cWinVersion.OSType)
                {
                    refListForCurrentOS = info.ListUpdateManualInfo;
                    return true;
                }
            }
            cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR, "There is no update information for current OS.");
            return false;
        }

    }
}
