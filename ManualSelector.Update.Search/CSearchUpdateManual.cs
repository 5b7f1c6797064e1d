/*
 * Supplies the base search with the download path of the manual update-info file, read from
 * CManuCfg.
 */
using Lorvolin.Common.DebugLog;
using Lorvolin.Common.AsyncFunc;
using Lorvolin.Common.DownloadFiles;

using Lorvolin.Common.NetworkAvailable;
using Lorvolin.Common.FileOperation;
using Lorvolin.Common.HashSHA256;
using Lorvolin.Common.WinVersion;

namespace ManualSelector.Update.Search
{
    class CSearchUpdateManual : CSearchUpdate
    {
        /// <summary>
        /// If the lookup fails, the path is reset to empty, and the base class then ends the search
        /// as NotFound.
        /// </summary>
        protected override string setUpdateInfoFile()
        {
            // マニュアル更新情報ファイルのダウンロードパスを決定
            string path = "";
            CManuCfg cManuCfg = new CManuCfg();
            if (cManuCfg.GetDLPath_UpdateInfoFile(ref path) == false)
            {
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR, "startDownloadUpdateInfoFile failed : Could not get update info file download path.");
                path = "";
            }
            return path;
        }

    }
}
