/*
 * Runs the manual update window: on first show it starts an asynchronous search for updated
 * manuals, fills a list view with each found item's name, state and size, and then hands the same
 * list to a background downloader. Callbacks from the search and the downloader may arrive off the
 * UI thread, so each one re-invokes itself on the form's thread before touching controls. The
 * downloader reports progress together with the shared list, and the form works out one overall
 * progress bar value and each row's state text from the items' download and move results. Every
 * ending sets Environment.ExitCode before closing, and the success code is set only after the
 * target list is saved to an XML log file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using Lorvolin.Common.AsyncFunc;
using Lorvolin.Common.DebugLog;
using Lorvolin.Common.DownloadFileSize;
using ManualSelector.Update.Search.Properties;

namespace ManualSelector.Update.Search
{
    public class MainForm : System.Windows.Forms.Form
    {
        #region private variables
        /// <summary>
        /// Logger used for the tagged trace lines written throughout the form.
        /// </summary>
        private CDebugLog cDebLog = new CDebugLog();
        /// <summary>
        /// Created on the first StartSearchUpdateManual call and reused on any later call.
        /// </summary>
        private CSearchUpdateManual cSearchManual;
        /// <summary>
        /// Created the first time a download starts, reused afterwards, and disposed in Dispose.
        /// </summary>
        private CDownloadManualFiles cDownload;

        /// <summary>
        /// This one list is filled by GetResult, given file size, temp path and list view rows in
        /// StartUpdateManual, handed to the downloader, and finally written to the XML log. The ref
        /// in GetResult allows it to be replaced with another instance.
        /// </summary>
        private List<UpdateManualInfo> listUpdateManualInfo = new List<UpdateManualInfo>();
        /// <summary>
        /// When true, the message boxes in the search and start paths are skipped. Load always
        /// leaves it false on this form.
        /// </summary>
        private bool m_isSilent;

        /// <summary>
        /// Weights for one item: 20 when its download starts, 40 more when it finishes, 10 when its
        /// move starts and 20 more when that finishes. Together they make 90 per item, which sets
        /// the progress bar maximum.
        /// </summary>
        private const int PROGRESBAR_ADDVALUE_DOWNLOAD_STARTED = 20;
        private const int PROGRESBAR_ADDVALUE_DOWNLOAD_COMPLETED = 40;
        private const int PROGRESBAR_ADDVALUE_FILEMOVE_STARTED = 10;
        private const int PROGRESBAR_ADDVALUE_FILEMOVE_COMPLETED = 20;
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBoxIcon;
        private System.Windows.Forms.Label labelOutline;
        private System.Windows.Forms.ProgressBar progressBarMain;
        private System.Windows.Forms.Label labelCurrentTask;
        private System.Windows.Forms.ListView listViewDownloadFiles;
        private System.Windows.Forms.ColumnHeader columnHeaderFile;
        private System.Windows.Forms.ColumnHeader columnHeaderStates;
        private System.Windows.Forms.ColumnHeader columnHeaderSize;

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Puts the resource texts in place of the designer texts, empties the list and sizes the
        /// columns to their headers.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            Text = Resources.AppName;
            labelOutline.Text = Resources.UpdateForReferenceManual;
            listViewDownloadFiles.Columns[0].Text = Resources.ListViewName;
            listViewDownloadFiles.Columns[1].Text = Resources.ListViewState;
            listViewDownloadFiles.Columns[2].Text = Resources.ListViewSize;
            listViewDownloadFiles.Items.Clear();
            listViewDownloadFiles.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);

            // The option is read and then cleared, so this form shows its message boxes even when
            // the silent search option is given.
            if (m_isSilent = CmdOption.IsSilentSearchOpt())
            {
                m_isSilent = false;
                cDebLog.OutWithTag(this, (int)Colors.Blue, "Silent mode - but main form doesn't allow silent mode.");
            }
        }

        /// <summary>
        /// Shown is used rather than Load so the window is already visible when the search begins.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            StartSearchUpdateManual();
        }

        /// <summary>
        /// Start a search of updating Reference Manuals.
        /// </summary>
        private void StartSearchUpdateManual()
        {
            cDebLog.OutWithTag(this, (int)Colors.Yellow, "[debug] StartSearchUpdateManual >>>");

            // Marquee style because the search reports no measurable progress. Refresh repaints
            // the bar and label before the asynchronous call starts.
            progressBarMain.Style = ProgressBarStyle.Marquee;
            labelCurrentTask.Text = Resources.TaskCheckingForUpdates;

            Refresh();

            // Create instance of Search module
            if (cSearchManual == null)
            {
                cSearchManual = new CSearchUpdateManual();
            }

            //start of async operation.
            cSearchManual.StartInvoke(CompletedSearchUpdateManual, this);

        }

        /// <summary>
        /// Delegate for completing search of Manual file update.
        /// </summary>
        private delegate void CompletedSearchUpdateManualDelegate();

        /// <summary>
        /// CompletedDownload of Search Manual update.
        /// </summary>
        private void CompletedSearchUpdateManual()
        {
            cDebLog.OutWithTag(this, (int)Colors.Yellow, "[debug] CompletedSearchUpdateManual >>>");

            // The completion callback may run on a worker thread. Invoke runs this same method
            // synchronously on the UI thread and returns, so the code below only ever runs on the
            // UI thread.
            if (InvokeRequired)
            {
                cDebLog.OutWithTag(this, (int)Colors.Yellow, "[debug] Invoke CompletedSearchUpdateManual().");
                Invoke(new CompletedSearchUpdateManualDelegate(CompletedSearchUpdateManual), null);
                return;
            }

            // Fills the shared list through the ref parameter and returns the search outcome.
            CSearchUpdate.SearchResult res = cSearchManual.GetResult(ref listUpdateManualInfo);
            
            // Found update info or not.
            if (res == CSearchUpdate.SearchResult.Found || listUpdateManualInfo.Count > 0)
            {
                // Either a Found result or a non-empty list leads to the download, so items
                // returned with any other result are still downloaded.
                cDebLog.OutWithTag(this, (int)Colors.Blue, $"Found update {listUpdateManualInfo.Count} items.");
                //start to download.
                StartUpdateManual();
            }
            else // Not found about update info.
            {
                // A failed connection and any other result both end with the undo code. They
                // differ only in the message shown.
                if (res == CSearchUpdate.SearchResult.NotConnectedLorvolinServer)
                {
                    cDebLog.OutWithTag(this, (int)Colors.Blue, "Failed : Could not connect Internet.");
                    if (!m_isSilent)
                    {
                        using (AppMsgBoxForm dlg = new AppMsgBoxForm(Resources.ErrorNoInternetConnection))
                            dlg.ShowDialog();
                    }
                    // The exit code is set before Close so that the process reports it when the
                    // form ends.
                    Environment.ExitCode = AppConstants.APP_RESULT_UNDO;
                    this.Close();
                }
                else
                {
                    cDebLog.OutWithTag(this, (int)Colors.Blue, "No update available.");
                    if (!m_isSilent)
                    {
                        using(AppMsgBoxForm dlg = new AppMsgBoxForm(Resources.NoUpdateAvailable))
                            dlg.ShowDialog();
                    }
                    Environment.ExitCode = AppConstants.APP_RESULT_UNDO;
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Perform to search and download to update Manual file.
        /// </summary>
        private void StartUpdateManual()
        {
            cDebLog.OutWithTag(this, (int)Colors.Yellow, "[debug] StartUpdateManual >>>");

            // Marshaled to the UI thread in the same way as the search completion callback.
            if (this.InvokeRequired)
            {
                cDebLog.OutWithTag(this, (int)Colors.Yellow, "[debug] Invoke StartUpdateManual().");
                this.Invoke(new StartUpdateManualDelegate(StartUpdateManual), null);
                return;
            }

            progressBarMain.Style = ProgressBarStyle.Marquee;
            labelCurrentTask.Text = Resources.TaskCheckingForUpdates;
            Refresh();

            // Reached when the search reported Found but returned no items. It shows the
            // missing-file error and ends with the undo code.
            if (listUpdateManualInfo.Count == 0)
            {
                cDebLog.OutWithTag(this, (int)Colors.Blue, "Failed : Could not get target info.");
                if (!m_isSilent)
                {
                    using (AppMsgBoxForm dlg = new AppMsgBoxForm(Resources.ErrorRequiredFileMissing))
                        dlg.ShowDialog();
                }
                Environment.ExitCode = AppConstants.APP_RESULT_UNDO;
                Close();
                return;
            }

            // Get update info.
            foreach (UpdateManualInfo info in listUpdateManualInfo)
            {
                // Get file size
                CDownloadFileSize cgetFileSize = new CDownloadFileSize();
                // The size stays 0 when the size request fails, and the row then shows 0.0.
                long fileSize = 0;
                info.FileSize = 0;
                if (cgetFileSize.GetDownloadFileSize(new Uri(info.DownloadPath), out fileSize))
                    info.FileSize = fileSize;

                // Path of temporary file.
                info.TempPath = Path.Combine(AppConstants.TEMP_FOLDER_PATH, Path.GetFileName(info.DownloadPath));

                // Each row gets its state and size sub-items in column order, after the name
                // column.
                info.ListItem.Text = info.DisplayName;
                info.ListItem.SubItems.Add(info.ListsubStatesItem);
                info.ListItem.SubItems.Add(info.ListsubProgressItem);
                info.ListsubStatesItem.Text = Resources.ListViewStateWaiting;
                // Uses decimal megabytes: 2,500,000 bytes gives 2.5, shown as "2.5" followed by
                // the unit text.
                double fileMegaSize = (double)info.FileSize / 1000 / 1000;
                info.ListsubProgressItem.Text = fileMegaSize.ToString("F1") + Resources.ListViewSizeUnit;
            }
            // Rows are added only after every size has been fetched, so they all appear at the
            // same time.
            listViewDownloadFiles.Items.Clear();
            foreach (UpdateManualInfo info in listUpdateManualInfo)
            {
                // add list items
                listViewDownloadFiles.Items.Add(info.ListItem);
            }
            listViewDownloadFiles.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);

            //start to download.
            StartDownloadUpdateManual(listUpdateManualInfo);
        }

        private delegate void StartUpdateManualDelegate();

        /// <summary>
        /// Start to download Reference Manual file.
        /// </summary>
        /// <param name="ListUpdateManualInfo"></param>
        private void StartDownloadUpdateManual(List<UpdateManualInfo> ListUpdateManualInfo)
        {
            cDebLog.OutWithTag(this, (int)Colors.Yellow, "[debug] StartDownloadUpdateManual >>>");

            // Switches to a measured bar starting at 0. The maximum is set later by the progress
            // handler.
            progressBarMain.Style = ProgressBarStyle.Continuous;
            progressBarMain.Value = 0;
            labelCurrentTask.Text = Resources.ListViewStateGettingUpdates;
            Refresh();

            if (cDownload == null)
            {
                cDownload = new CDownloadManualFiles();
            }
            // The callback and the list are set before StartInvoke. The progress handler reads
            // HasDownloaded and HasMoved from these same item objects.
            cDownload.DownloadProgressChanged = this.ProgressChangedDownloadUpdateManual;
            cDownload.ListUpdateManualInfo = ListUpdateManualInfo;

            //start of async operation.
            if (!cDownload.StartInvoke(CompletedDownloadUpdateManual, this))
            {
                // If the download cannot be started, the form shows a general error and ends with
                // the undo code.
                cDebLog.OutWithTag(this, (int)Colors.Blue, "Failed : Could not start download.");
                if (!m_isSilent)
                {
                    using (AppMsgBoxForm dlg = new AppMsgBoxForm(Resources.ErrorGeneral))
                        dlg.ShowDialog();
                }
                Environment.ExitCode = AppConstants.APP_RESULT_UNDO;
                this.Close();
                return;
            }


        }

        /// <summary>
        /// Progress changed proceedure of Manual update.
        /// </summary>
        /// <param name="ListUpdateManualInfo"></param>
        /// <param name="DownloadingPercentage"></param>
        private void ProgressChangedDownloadUpdateManual(List<UpdateManualInfo> ListUpdateManualInfo, int DownloadingPercentage)
        {
            // Marshals to the UI thread and passes both arguments in an object array.
            if (this.InvokeRequired)
            {
                this.Invoke(new ProgressChangedDownloadUpdateManualDelegate(ProgressChangedDownloadUpdateManual), new object[] { ListUpdateManualInfo, DownloadingPercentage });
                return;
            }

            // These hold the totals for finished downloads, the download in progress, and moves.
            int progresbar_addValue1 = 0;
            int progresbar_addValue2 = 0;
            int progresbar_addValue3 = 0;

            #region [D]Progress Value
            foreach (UpdateManualInfo updateinfo in ListUpdateManualInfo)
            {
                // Downloaded files.
                if (updateinfo.HasDownloaded == MANUUPDATE_RESULT.Success || updateinfo.HasDownloaded == MANUUPDATE_RESULT.Failed || updateinfo.HasDownloaded == MANUUPDATE_RESULT.Quit)
                {
                    // A finished download counts its full 60, whether it ended in success, failure
                    // or quit.
                    progresbar_addValue1 += (PROGRESBAR_ADDVALUE_DOWNLOAD_STARTED + PROGRESBAR_ADDVALUE_DOWNLOAD_COMPLETED);
                }
                // Under downloading.
                else if(updateinfo.HasDownloaded == MANUUPDATE_RESULT.Operating)
                {
                    // Integer arithmetic is used: at 45 percent this gives 20 + 40*45/100 = 20 +
                    // 18 = 38. The one percentage is applied to every item that is Operating.
                    progresbar_addValue2 += PROGRESBAR_ADDVALUE_DOWNLOAD_STARTED + (PROGRESBAR_ADDVALUE_DOWNLOAD_COMPLETED * DownloadingPercentage / 100);
                }

                // Copied files.
                if (updateinfo.HasMoved == MANUUPDATE_RESULT.Success || updateinfo.HasMoved == MANUUPDATE_RESULT.Failed || updateinfo.HasMoved == MANUUPDATE_RESULT.Quit)
                {
                    // A finished move counts 30. A move in progress counts only its starting 10.
                    progresbar_addValue3 += (PROGRESBAR_ADDVALUE_FILEMOVE_STARTED + PROGRESBAR_ADDVALUE_FILEMOVE_COMPLETED);
                }
                // Under copyingfile
                else if (updateinfo.HasMoved == MANUUPDATE_RESULT.Operating)
                {
                    progresbar_addValue3 += PROGRESBAR_ADDVALUE_FILEMOVE_STARTED;
                }
            }
            #endregion
            // With 3 items the maximum is 270. If one item is downloaded and moved (90), one is
            // downloading at 50 percent (40) and one is waiting (0), the value is 130.
            progressBarMain.Maximum = ListUpdateManualInfo.Count * (PROGRESBAR_ADDVALUE_DOWNLOAD_STARTED + PROGRESBAR_ADDVALUE_DOWNLOAD_COMPLETED + PROGRESBAR_ADDVALUE_FILEMOVE_STARTED + PROGRESBAR_ADDVALUE_FILEMOVE_COMPLETED);
            progressBarMain.Value = progresbar_addValue1 + progresbar_addValue2 + progresbar_addValue3;

            foreach (UpdateManualInfo updateinfo in ListUpdateManualInfo)
            {
                // The row state is chosen in this order: complete when both steps succeeded,
                // waiting when both are untargeted, failed when either step failed or quit, and
                // otherwise getting updates.
                if ( updateinfo.HasDownloaded == MANUUPDATE_RESULT.Success && updateinfo.HasMoved == MANUUPDATE_RESULT.Success)
                {
                    updateinfo.ListsubStatesItem.Text = Resources.ListViewStateComplete;
                }
                else if((updateinfo.HasDownloaded == MANUUPDATE_RESULT.Untargeted && updateinfo.HasMoved == MANUUPDATE_RESULT.Untargeted) )
                {
                    updateinfo.ListsubStatesItem.Text = Resources.ListViewStateWaiting;
                }
                else if (updateinfo.HasDownloaded == MANUUPDATE_RESULT.Quit || updateinfo.HasDownloaded == MANUUPDATE_RESULT.Failed 
                    || updateinfo.HasMoved == MANUUPDATE_RESULT.Quit || updateinfo.HasMoved == MANUUPDATE_RESULT.Failed)
                {
                    updateinfo.ListsubStatesItem.Text = Resources.ListViewStateFailed;
                }
                else
                {
                    updateinfo.ListsubStatesItem.Text = Resources.ListViewStateGettingUpdates;
                }
            }
            listViewDownloadFiles.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);

        }

        /// <summary>
        /// Delegate for progress changing for download Manual update.
        /// </summary>
        /// <param name="ListUpdateManualInfo"></param>
        /// <param name="DownloadingPercentage"></param>
        private delegate void ProgressChangedDownloadUpdateManualDelegate(List<UpdateManualInfo> ListUpdateManualInfo, int DownloadingPercentage);


        /// <summary>
        /// Delegate for Completeing of download Manual update.
        /// </summary>
        private delegate void CompletedDownloadUpdateManualDelegate();
        /// <summary>
        /// CompletedDownload of Download Manual update.
        /// </summary>
        private void CompletedDownloadUpdateManual()
        {
            cDebLog.OutWithTag(this, (int)Colors.Yellow, "[debug] CompletedDownloadUpdateManual >>>");

            // Marshaled to the UI thread in the same way as the other callbacks.
            if (this.InvokeRequired)
            {
                cDebLog.OutWithTag(this, (int)Colors.Yellow, "[debug] Invoke CompletedDownloadUpdateManual().");
                this.Invoke(new CompletedDownloadUpdateManualDelegate(CompletedDownloadUpdateManual), null);
                return;
            }

            // Read after the downloader has signalled completion.
            CDownloadManualFiles.DownloadManualResult res = cDownload.ResultDL;

            // These two failure messages are shown whatever m_isSilent is. No connection ends with
            // the undo code, and a failed download ends with the fail code.
            if (res == CDownloadManualFiles.DownloadManualResult.NotConnectedLorvolinServer)
            {
                using (AppMsgBoxForm dlg = new AppMsgBoxForm(Resources.ErrorNoInternetConnection))
                    dlg.ShowDialog();
                Environment.ExitCode = AppConstants.APP_RESULT_UNDO;
                this.Close();
                return;
            }
            else if (res == CDownloadManualFiles.DownloadManualResult.FailedDownload)
            {
                cDebLog.OutWithTag(this, (int)Colors.Blue, "Failed : Download failed.");
                using (AppMsgBoxForm dlg = new AppMsgBoxForm(Resources.ErrorDownloadFailed))
                    dlg.ShowDialog();
                Environment.ExitCode = AppConstants.APP_RESULT_FAIL;
                this.Close();
                return;
            }
            else
            {
                //save Manual target file list. for log.
                var serializer = new UpdateManualInfo_XmlSerializer();
                var now = DateTime.Now;
                // The name is a 14-digit invariant-culture timestamp in the target subfolder of
                // the log folder, so saves made in different seconds do not overwrite each other.
                var xmlFileName = Path.Combine(AppConstants.APP_LOG_FOLDER_PATH, "target", now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture)) + ".xml";
                // If the list cannot be saved, the update is not reported as a success and the
                // form closes with the undo code.
                if (!serializer.SaveTargetListFile(xmlFileName, listUpdateManualInfo, false))
                {
                    cDebLog.OutWithTag(this, (int)Colors.Blue, "Failed : Target file could not write.");
                    if (!m_isSilent)
                    {
                        using (AppMsgBoxForm dlg = new AppMsgBoxForm(Resources.ErrorGeneral))
                            dlg.ShowDialog();
                    }
                    this.closeForm(AppConstants.APP_RESULT_UNDO);
                    return;
                }

                // 全て完了しました。
                using (AppMsgBoxForm dlg = new AppMsgBoxForm(Resources.UpdateComplete))
                    dlg.ShowDialog();

                // Success is reported only after the download finished without the two failure
                // results and the list was saved.
                Environment.ExitCode = AppConstants.APP_RESULT_SUCCESS;
                cDebLog.OutWithTag(this, (int)Colors.Blue, "Succeed Update.");
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Does nothing once the form is disposed, so a late call neither changes the exit code nor
        /// closes the form again.
        /// </summary>
        private void closeForm(int exitCode)
        {
            if (!this.IsDisposed)
            {
                System.Environment.ExitCode = exitCode;
                this.Close();
            }
        }

        /// <summary>
        /// リソースを破棄します。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            // The designer components and the downloader, where made, are disposed only when
            // disposing is true.
            if (disposing)
            {
                components?.Dispose();
                cDownload?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. ApplyResources supplies localized sizes and positions, the bar starts
        /// in marquee style, and the Load and Shown handlers are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.labelOutline = new System.Windows.Forms.Label();
            this.progressBarMain = new System.Windows.Forms.ProgressBar();
            this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
            this.labelCurrentTask = new System.Windows.Forms.Label();
            this.listViewDownloadFiles = new System.Windows.Forms.ListView();
            this.columnHeaderFile = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderStates = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSize = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // labelOutline
            // 
            resources.ApplyResources(this.labelOutline, "labelOutline");
            this.labelOutline.Name = "labelOutline";
            // 
            // progressBarMain
            // 
            resources.ApplyResources(this.progressBarMain, "progressBarMain");
            this.progressBarMain.MarqueeAnimationSpeed = 20;
            this.progressBarMain.Name = "progressBarMain";
            this.progressBarMain.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // pictureBoxIcon
            // 
            this.pictureBoxIcon.Image = global::ManualSelector.Update.Search.Properties.Resources.ManuSelector;
            resources.ApplyResources(this.pictureBoxIcon, "pictureBoxIcon");
            this.pictureBoxIcon.Name = "pictureBoxIcon";
            this.pictureBoxIcon.TabStop = false;
            // 
            // labelCurrentTask
            // 
            resources.ApplyResources(this.labelCurrentTask, "labelCurrentTask");
            this.labelCurrentTask.Name = "labelCurrentTask";
            // 
            // listViewDownloadFiles
            // 
            resources.ApplyResources(this.listViewDownloadFiles, "listViewDownloadFiles");
            this.listViewDownloadFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFile,
            this.columnHeaderStates,
            this.columnHeaderSize});
            this.listViewDownloadFiles.FullRowSelect = true;
            this.listViewDownloadFiles.GridLines = true;
            this.listViewDownloadFiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewDownloadFiles.Name = "listViewDownloadFiles";
            this.listViewDownloadFiles.UseCompatibleStateImageBehavior = false;
            this.listViewDownloadFiles.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderFile
            // 
            resources.ApplyResources(this.columnHeaderFile, "columnHeaderFile");
            // 
            // columnHeaderStates
            // 
            resources.ApplyResources(this.columnHeaderStates, "columnHeaderStates");
            // 
            // columnHeaderSize
            // 
            resources.ApplyResources(this.columnHeaderSize, "columnHeaderSize");
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.listViewDownloadFiles);
            this.Controls.Add(this.labelCurrentTask);
            this.Controls.Add(this.progressBarMain);
            this.Controls.Add(this.labelOutline);
            this.Controls.Add(this.pictureBoxIcon);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Name = "MainForm";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
