/*
 * Entry point of the update tool, which runs in one of two modes. With the /d option it needs
 * administrator rights: a non-admin run starts an elevated copy and exits. An admin run must take
 * both a local and a global mutex before it opens MainForm. Without /d, it takes a single search
 * mutex and opens SearchForm. Each exit path sets the exit code where needed and logs it through
 * LogAppEnd.
 */
using Lorvolin.Common.AsyncFunc;
using Lorvolin.Common.DebugLog;
using Lorvolin.Common.WinVersion;
using Lorvolin.Common.Administrator;
using Lorvolin.Common.MultipleInstancePreventer;
using Lorvolin.Common.WakeupExitingWindow;
using ManualSelector.Update.Search.Properties;
using System;
using System.IO;
using System.Diagnostics;

namespace ManualSelector.Update.Search
{
    static class Program
    {
        /// <summary>
        /// Shared by Main and the static helpers below.
        /// </summary>
        static CDebugLog cDebLog = new CDebugLog();

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            LogAppStart();
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            // Set first, so LogAppEnd reports this value on paths that never change it.
            System.Environment.ExitCode = AppConstants.APP_RESULT_NO_EXIT_CODE;

            // ダウンロードオプション指定時 : /d
            if (CmdOption.IsDownloadOpt())
            {
                cDebLog.OutWithTag("Main",
                    DBGLEVEL.DBGLVL_ERR, "Download option (/d) is specified.");

                if (new CAdministrator().CheckAuthority() == false)
                {
                    // 管理者権限をもっていない
                    cDebLog.OutWithTag("Main",
                        DBGLEVEL.DBGLVL_ERR, "Error : Not Administrator.");
                    System.Version osVer = System.Environment.OSVersion.Version;
                    // Chooses how to elevate. Anything newer than 10.0.17134 takes the direct
                    // RunAs path: for example, 10.0.17763 does, while 10.0.17134 and 6.3 do not.
                    if (osVer.Major > 10 ||
                        (osVer.Major == 10 && osVer.Minor > 0) ||
                        (osVer.Major == 10 && osVer.Minor == 0 && osVer.Build > 17134))
                    {
                        cDebLog.OutWithTag("Main",
                            DBGLEVEL.DBGLVL_ERR, "RunAs Admin Direct start on after Win10 RS5.");

                        try
                        {
                            // The elevated copy is SrchUpdt.exe from this assembly's folder,
                            // started with /d so that it enters this same branch again with
                            // rights.
                            string sExecDir = Path.GetDirectoryName(
                                System.Reflection.Assembly.GetExecutingAssembly().Location);
                            ProcessStartInfo psInfo = new ProcessStartInfo()
                            {
                                FileName = Path.Combine(sExecDir, "SrchUpdt.exe"),
                                Arguments = "/d",
                                Verb = "RunAs",
                            };

                            try
                            {
                                // Process.Start throws a Win32Exception when the user declines the
                                // elevation prompt. The inner catch absorbs it, and the outer
                                // catch absorbs failures in building the path.
                                Process prc = Process.Start(psInfo);
                                // This instance waits until the elevated copy ends, then logs its
                                // own end.
                                prc.WaitForExit();
                            }
                            catch (Exception)
                            {
                                //cancel
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        cDebLog.OutWithTag("Main",
                            DBGLEVEL.DBGLVL_ERR, "RunAsAdmin start on before Win10 RS4.");

                        LaunchAsAdmin cLaunchAsAdmin = new LaunchAsAdmin();
                        // On older systems, elevation goes through LaunchAsAdmin with lnchback.exe
                        // and /d.
                        cLaunchAsAdmin.RunAsAdmin("lnchback.exe", null,
                            new string[] { "/d" });
                    }
                    // A non-admin run never opens MainForm itself, so the exit code keeps its
                    // initial value.
                    LogAppEnd();
                    return;
                }

                // Both mutexes are created before either is taken. They are held for the whole
                // time MainForm is open, and the using blocks release them on every return.
                using (CMultipleInstancePreventer ciLocal = new CMultipleInstancePreventer(
                    AppConstants.UPDATE_LOCAL_MUTEX_NAME, false))
                using (CMultipleInstancePreventer ciGlobal = new CMultipleInstancePreventer(
                    AppConstants.UPDATE_GLOBAL_MUTEX_NAME, false))
                {
                    // The local check runs first, so a repeated start from the same user brings
                    // the existing window forward instead of showing the other-user message.
                    if (ciLocal.GetMutex() == false)
                    {
                        // 自分のユーザが既に起動している
                        cDebLog.OutWithTag("Main",
                            DBGLEVEL.DBGLVL_ERR, "Error : This user is already running this app.");

                        // With the silent option, no window is woken or shown, and only the exit
                        // code reports the refusal.
                        if (CmdOption.IsSilentSearchOpt() == false)
                        {
                            CWakeupExitingWindow cWakeup = new CWakeupExitingWindow();
                            cWakeup.WakeupWindow();
                        }

                        System.Environment.ExitCode = AppConstants.APP_RESULT_UNDO;
                        LogAppEnd();
                        return;
                    }

                    if (ciGlobal.GetMutex() == false)
                    {
                        // 他ユーザがDLインスタンスを起動している
                        cDebLog.OutWithTag("Main",
                            DBGLEVEL.DBGLVL_ERR, "Error : Another user is running this app.");

                        if (CmdOption.IsSilentSearchOpt() == false)
                        {
                            // The dialog shows the ErrorAnotherUserRunning resource text and
                            // blocks until it is closed.
                            using (AppMsgBoxForm msgBoxForm = new AppMsgBoxForm(Properties.Resources.ErrorAnotherUserRunning))
                            {
                                msgBoxForm.ShowDialog();
                            }
                        }

                        System.Environment.ExitCode = AppConstants.APP_RESULT_UNDO;
                        LogAppEnd();
                        return;
                    }

                    System.Windows.Forms.Application.Run(new MainForm());
                }
            }
            else
            {
                cDebLog.OutWithTag("Main",
                    DBGLEVEL.DBGLVL_ERR, "Download option (/d) is NOT specified.");

                // Search mode uses only the single search mutex and does not check administrator
                // rights.
                using (CMultipleInstancePreventer cil = new CMultipleInstancePreventer(
                    AppConstants.SEARCH_LOCAL_MUTEX_NAME, false))
                {
                    if (cil.GetMutex() == false)
                    {
                        // 自分のユーザが既に起動している
                        cDebLog.OutWithTag("Main",
                            DBGLEVEL.DBGLVL_ERR, "Error : This user is already running this app.");

                        if (CmdOption.IsSilentSearchOpt() == false)
                        {
                            CWakeupExitingWindow cWakeup = new CWakeupExitingWindow();
                            cWakeup.WakeupWindow();
                        }

                        System.Environment.ExitCode = AppConstants.APP_RESULT_UNDO;
                        LogAppEnd();
                        return;
                    }

                    // Blocks until SearchForm closes, and LogAppEnd then runs after the using
                    // block has released the mutex.
                    System.Windows.Forms.Application.Run(new SearchForm());
                }
            }
            LogAppEnd();
        }

        private static void LogAppStart()
        {
            cDebLog.OutWithTag("App Start",
                DBGLEVEL.DBGLVL_ERR, "\n*************************************************************\n" +
                                      "***    Search Update Files :  !!!  Start  !!!             ***\n" +
                                      "*************************************************************");
        }

        private static void LogAppEnd()
        {
            // The {0} placeholder is filled with Environment.ExitCode, so the end banner shows the
            // code that the process returns.
            cDebLog.OutWithTag("App End",
                DBGLEVEL.DBGLVL_ERR, "\n*************************************************************\n" +
                                      "***    Search Update Files :  !!!  End with {0}  !!!      ***\n" +
                                      "*************************************************************\n", System.Environment.ExitCode);
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method, including the evaluation of their
        /// arguments, are removed from non-DEBUG builds.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void DebugMessageBox(string message)
        {
            // DefaultDesktopOnly shows the box on the active desktop, even without an owner
            // window.
            System.Windows.Forms.MessageBox.Show(message,
                Properties.Resources.AppName,
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Error,
                System.Windows.Forms.MessageBoxDefaultButton.Button1,
                System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
        }

        private static void DeleteTempFolder()
        {
            try
            {
                // The recursive delete also removes subfolders under TEMP_FOLDER_PATH. Any
                // exception, such as a missing folder or a file in use, is only logged.
                System.IO.Directory.Delete(AppConstants.TEMP_FOLDER_PATH, true);
            }
            catch (System.Exception ex)
            {
                cDebLog.OutWithTag("Main",
                    DBGLEVEL.DBGLVL_ERR, "Failed to delete temp folder.\n\t Exception = {0}",
                    ex.Message);
            }
        }
    }
}
