/*
 * Runs the search step as a small window. On first show it starts an asynchronous search, and the
 * completion callback, run on the UI thread, either ends with a message or, when updates exist,
 * asks the user to confirm and then starts an elevated helper with "/d". The silent option
 * minimizes the window and suppresses the no-connection and no-update messages. Finding updates
 * clears the silent flag, and so does any resize that leaves the window not minimized. The Windows
 * version decides whether SrchUpdt.exe is started with the RunAs verb or lnchback.exe through
 * LaunchAsAdmin. The form widens itself whenever the status text needs more room.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

using Lorvolin.Common.AsyncFunc;
using Lorvolin.Common.DebugLog;
using ManualSelector.Update.Search.Properties;

namespace ManualSelector.Update.Search
{
    public class SearchForm : System.Windows.Forms.Form
    {
        #region private variables
        private CDebugLog cDebLog = new CDebugLog();
        private CSearchUpdateManual cSearchManual;

        /// <summary>
        /// Set in Load from the command-line option, and cleared when updates are found or when the
        /// window is no longer minimized.
        /// </summary>
        private bool m_isSilent;
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar progressBarMain;
        private System.Windows.Forms.Label labelCurrentTask;

        public SearchForm()
        {
            InitializeComponent();
        }

        private void SearchForm_Load(object sender, EventArgs e)
        {
            Text = Resources.AppName;

            // In silent mode the form stays minimized instead of hidden, so the search still
            // starts from Shown.
            if (m_isSilent = CmdOption.IsSilentSearchOpt())
            {
                cDebLog.OutWithTag(this, (int)Colors.Blue, "Silent mode - minimize serching form.");
                WindowState = FormWindowState.Minimized;
            }
        }

        private void SearchForm_Shown(object sender, EventArgs e)
        {
            StartSearchUpdateManual();
        }

        /// <summary>
        /// Start a search of updating Reference Manuals.
        /// </summary>
        private void StartSearchUpdateManual()
        {
            cDebLog.OutWithTag(this, (int)Colors.Yellow, "[debug] StartSearchUpdateManual >>>");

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

            if (InvokeRequired)
            {
                cDebLog.OutWithTag(this, (int)Colors.Yellow, "[debug] Invoke CompletedSearchUpdateManual().");
                Invoke(new CompletedSearchUpdateManualDelegate(CompletedSearchUpdateManual), null);
                return;
            }
            // This list is local: here it only decides whether to offer the download, and the
            // helper does the download.
            List<UpdateManualInfo> listUpdateManualInfo = new List<UpdateManualInfo>();
            CSearchUpdate.SearchResult res = cSearchManual.GetResult(ref listUpdateManualInfo);

            // Found update info or not.
            if (res == CSearchUpdate.SearchResult.Found || listUpdateManualInfo.Count > 0)
            {
                // As in the main form, either a Found result or a non-empty list leads on to the
                // confirmation step.
                cDebLog.OutWithTag(this, (int)Colors.Blue, $"Found update {listUpdateManualInfo.Count} items.");
                //start to download.
                StartUpdateManual();
            }
            else // Not found about update info.
            {
                // Both branches end with the undo code. Their messages are skipped in silent mode.
                if (res == CSearchUpdate.SearchResult.NotConnectedLorvolinServer)
                {
                    cDebLog.OutWithTag(this, (int)Colors.Blue, "Failed : Could not connect Internet.");
                    if (!m_isSilent)
                    {
                        using (AppMsgBoxForm dlg = new AppMsgBoxForm(Resources.ErrorNoInternetConnection))
                            dlg.ShowDialog();
                    }
                    Environment.ExitCode = AppConstants.APP_RESULT_UNDO;
                    Close();
                }
                else
                {
                    cDebLog.OutWithTag(this, (int)Colors.Blue, "No update available.");
                    if (!m_isSilent)
                    {
                        using (AppMsgBoxForm dlg = new AppMsgBoxForm(Resources.NoUpdateAvailable))
                            dlg.ShowDialog();
                    }
                    Environment.ExitCode = AppConstants.APP_RESULT_UNDO;
                    Close();
                }
            }
        }

        /// <summary>
        /// Perform to search and download to update Manual file.
        /// </summary>
        private void StartUpdateManual()
        {
            cDebLog.OutWithTag(this, (int)Colors.Yellow, "[debug] StartUpdateManual >>>");

            if (this.InvokeRequired)
            {
                cDebLog.OutWithTag(this, (int)Colors.Yellow, "[debug] Invoke StartUpdateManual().");
                this.Invoke(new StartUpdateManualDelegate(StartUpdateManual), null);
                return;
            }

            // The flag is cleared and the window restored so the confirmation dialog and the rest
            // of the run are visible.
            m_isSilent = false;  // Not display result of selection.
            WindowState = FormWindowState.Normal; // Restore window size.
            using (var formAskStart = new FormAskStartDownload())
            {
                // Cancel ends with the undo code. Any other result goes on to start the helper.
                formAskStart.ShowDialog(this);
                if (formAskStart.DialogResult == DialogResult.Cancel)
                {
                    cDebLog.OutWithTag(this, (int)Colors.Blue, "Failed : User canceled update.");
                    closeForm(AppConstants.APP_RESULT_UNDO);
                    return;
                }
            }

            int exitCode = AppConstants.APP_RESULT_SUCCESS;
            // Any version above 10.0.17134 takes the first branch: 10.0.17763 does, while
            // 10.0.17134 itself takes the second.
            Version osver = Environment.OSVersion.Version;
            if (osver.Major > 10 || (osver.Major == 10 && osver.Minor > 0) || (osver.Major == 10 && osver.Minor == 0 && osver.Build > 17134))
            {
                #region Win10 RS5 or after
                cDebLog.OutWithTag(this, (int)Colors.Blue, "RunAs Admin Direct start on after Win10 RS5.");
                try
                {
                    // The helper is expected in the same folder as the running assembly.
                    String exedir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    ProcessStartInfo PSInfo = new ProcessStartInfo
                    {
                        FileName = Path.Combine(exedir, "SrchUpdt.exe"),
                        Arguments = "/d",
                        Verb = "RunAs"
                    };
                    try
                    {
                        // Waiting for the elevated process keeps this form open until it exits; a
                        // declined elevation prompt throws, and the form closes with the undo code.
                        Process.Start(PSInfo).WaitForExit();
                    }
                    catch (Exception)
                    {
                        exitCode = AppConstants.APP_RESULT_UNDO;
                    }
                }
                catch (Exception)
                {
                }
                #endregion
            }
            else
            {
                #region Win10 RS4 or before
                cDebLog.OutWithTag(this, (int)Colors.Blue, "RunAsAdmin start on before Win10 RS4.");
                var launchAsAdmin = new LaunchAsAdmin();
                // No exit code means the helper did not start, as when elevation is declined.
                if (launchAsAdmin.RunAsAdmin("lnchback.exe", null, new string[] { "/d" }) == null)
                    exitCode = AppConstants.APP_RESULT_UNDO;
                #endregion
            }
            // The success code here means the elevated updater was launched, not that any manual
            // was downloaded; undo means it was not launched.
            closeForm(exitCode);
            return;
        }

        private delegate void StartUpdateManualDelegate();

        private void closeForm(int exitCode)
        {
            if (!this.IsDisposed)
            {
                Environment.ExitCode = exitCode;
                this.Close();
            }
        }

        private void labelCurrentTask_TextChanged(object sender, EventArgs e)
        {
            adjustFormSizeToLabel();
        }

        private void SearchForm_Resize(object sender, EventArgs e)
        {
            // A restore or resize by the user turns silent mode off, so later messages are shown.
            if (this.WindowState != FormWindowState.Minimized)
                m_isSilent = false;
            adjustFormSizeToLabel();
        }

        private void adjustFormSizeToLabel()
        {
            cDebLog.OutWithTag(this, (int)Colors.Blue, @"Adjust Form width to label """ + labelCurrentTask.Text + @"""");
            // PreferredWidth is the width the current text needs on one line. The form is only
            // ever widened: a 520-pixel text gives a form width of 560, and 450 or less leaves the
            // width unchanged.
            int labelWidth = labelCurrentTask.PreferredWidth;
            if (labelWidth > 450)
            {
                this.Width = labelWidth+40;
            }
        }

        /// <summary>
        /// リソースを破棄します。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                // Also disposes the search module if one was created.
                cSearchManual?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The label's TextChanged event and the form's Resize event both trigger
        /// the width adjustment, and the maximize box is turned off.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchForm));
            this.progressBarMain = new System.Windows.Forms.ProgressBar();
            this.labelCurrentTask = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBarMain
            // 
            resources.ApplyResources(this.progressBarMain, "progressBarMain");
            this.progressBarMain.MarqueeAnimationSpeed = 20;
            this.progressBarMain.Name = "progressBarMain";
            this.progressBarMain.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // labelCurrentTask
            // 
            resources.ApplyResources(this.labelCurrentTask, "labelCurrentTask");
            this.labelCurrentTask.Name = "labelCurrentTask";
            this.labelCurrentTask.TextChanged += new System.EventHandler(this.labelCurrentTask_TextChanged);
            // 
            // SearchForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.labelCurrentTask);
            this.Controls.Add(this.progressBarMain);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.MaximizeBox = false;
            this.Name = "SearchForm";
            this.Load += new System.EventHandler(this.SearchForm_Load);
            this.Shown += new System.EventHandler(this.SearchForm_Shown);
            this.Resize += new System.EventHandler(this.SearchForm_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
