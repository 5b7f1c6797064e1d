/*
 * Supplies the test fixtures. TestServer serves a temp folder with python3's http.server on a free
 * loopback port, points both server settings at it, and writes the XML update listing. RunToEnd
 * waits for an async search's callback, and RunForm runs a form while answering its message boxes.
 * Settings.Default and Environment.ExitCode are process-wide, so the assembly turns off xUnit
 * parallelization. Dispose stops the server process; the temp folders stay on disk.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Lorvolin.Common.AsyncFunc;
using Lorvolin.Common.WinVersion;
using ManualSelector.Update.Search;
using ManualSelector.Update.Search.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SrchUpdt.Tests
{
    /// <summary>
    /// An update server on 127.0.0.1 (python3's http.server over a new folder) that the settings
    /// point at, with a folder for the manuals' local copies.
    /// </summary>
    sealed class TestServer : IDisposable
    {
        /// <summary>
        /// Each instance gets its own served folder and local folder, both new.
        /// </summary>
        public readonly string Folder = NewFolder();
        public readonly string LocalFolder = NewFolder();
        /// <summary>
        /// The port is chosen once per instance and used both in the URL and when starting
        /// http.server.
        /// </summary>
        public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";
        private readonly Process server;

        public TestServer(bool answering = true)
        {
            Settings.Default["AskPcServerLoot"] = Url;
            Settings.Default["ManuCfgServerLoot"] = Url;
            if (!answering)
                return;
            // Standard error, where http.server logs each request, is redirected instead of shown.
            server = Process.Start(new ProcessStartInfo("python3",
                $"-m http.server {new Uri(Url).Port} --bind 127.0.0.1 --directory \"{Folder}\"") { UseShellExecute = false, RedirectStandardError = true });
            // Polls up to 100 times at 100 ms (about 10 s) until the port accepts a connection. If
            // it never does, the constructor still returns and the test fails later.
            for (int i = 0; i < 100 && !Answers(); i++)
                Thread.Sleep(100);
        }

        /// <summary>
        /// Serves name with content, and lists it for this OS with the content's hash (or hash).
        /// </summary>
        public UpdateManualInfo AddManual(string name, string content, bool onlyIfOriginalExist = false, string hash = null)
        {
            // Only the served file is written. LocalPath names the same file under LocalFolder
            // without creating it, so a test creates local copies itself. FileHush is SHA-256 of
            // the content unless hash is given.
            File.WriteAllText(Path.Combine(Folder, name), content);
            return new UpdateManualInfo
            {
                DisplayName = name,
                DownloadPath = Url + name,
                LocalPath = Path.Combine(LocalFolder, name),
                FileHush = hash ?? Sha256(content),
                OnlyIfOriginalExist = onlyIfOriginalExist,
            };
        }

        /// <summary>
        /// Writes two OS entries: an "OtherOS" one the search must ignore, and one for
        /// CWinVersion's OSType holding the given manuals. The XML goes to the listing file name at
        /// the server root, replacing any earlier one.
        /// </summary>
        public void WriteUpdateInfo(params UpdateManualInfo[] manuals)
        {
            var list = new List<DataForAnyOS_UpdateManualInfo>
            {
                new DataForAnyOS_UpdateManualInfo { TargetOS = "OtherOS", ListUpdateManualInfo = { new UpdateManualInfo { DisplayName = "other", DownloadPath = Url + "other", LocalPath = Path.Combine(LocalFolder, "other") } } },
                new DataForAnyOS_UpdateManualInfo { TargetOS = new CWinVersion().OSType, ListUpdateManualInfo = manuals.ToList() },
            };
            using (var writer = new StreamWriter(Path.Combine(Folder, AppConstants.LASTEST_MANUAL_UPDATEINFO)))
                new XmlSerializer(list.GetType()).Serialize(writer, list);
        }

        public static string Sha256(string content)
        {
            using (var sha = System.Security.Cryptography.SHA256.Create())
                return string.Concat(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(content)).Select(b => b.ToString("x2")));
        }

        public static string NewFolder()
        {
            // The "N" format gives 32 hex digits without hyphens. CreateDirectory also creates
            // SrchUpdtTests if it is missing.
            string folder = Path.Combine(Path.GetTempPath(), "SrchUpdtTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static int FreePort()
        {
            // Port 0 makes the OS pick a free port, which is read back and released.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private bool Answers()
        {
            try
            {
                // Opening a connection is enough to prove the server listens; it is closed at
                // once.
                using (var client = new TcpClient("127.0.0.1", new Uri(Url).Port))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            // server is null when not answering, and killing is only tried while the process still
            // runs.
            if (server != null && !server.HasExited)
                server.Kill();
            server?.Dispose();
        }

        /// <summary>
        /// Runs work as the forms start it and waits for its callback.
        /// </summary>
        public static void RunToEnd(CAsyncFunc work)
        {
            using (var done = new ManualResetEvent(false))
            {
                // StartInvoke must accept the work, and its callback sets the event. Waiting
                // longer than 60 s fails the test.
                Assert.True(work.StartInvoke(() => done.Set(), null));
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)));
            }
        }

        /// <summary>
        /// Runs form as the program does and answers each dialog it shows with answer. Returns the
        /// dialogs' messages and the exit code the form set.
        /// </summary>
        public static int RunForm(Form form, DialogResult answer, List<string> messages)
        {
            // Starts from the no-exit-code value, so a form that sets nothing is visible.
            // Afterwards it resets to 0 so the test host's own exit code is untouched.
            Environment.ExitCode = AppConstants.APP_RESULT_NO_EXIT_CODE;
            var watch = Stopwatch.StartNew();
            // A WinForms timer ticks on the UI thread inside Application.Run's loop, so it can
            // reach the dialogs every 100 ms.
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // ToList snapshots the open forms, because closing dialogs changes
                    // Application.OpenForms during the loop.
                    foreach (AppMsgBoxForm dialog in Application.OpenForms.OfType<AppMsgBoxForm>().Where(f => f.Visible).ToList())
                    {
                        messages.Add(dialog.Controls.OfType<Label>().First().Text);
                        // Setting DialogResult closes a dialog shown with ShowDialog.
                        // FormAskStartDownload gets the test's answer and every other box gets OK.
                        dialog.DialogResult = dialog is FormAskStartDownload ? answer : DialogResult.OK;
                    }
                    // After 60 s the main form is closed so Application.Run returns and the
                    // asserts can fail instead of hanging.
                    if (watch.Elapsed > TimeSpan.FromSeconds(60))
                        form.Close();
                };
                timer.Start();
                Application.Run(form);
            }
            int exitCode = Environment.ExitCode;
            Environment.ExitCode = 0;
            return exitCode;
        }
    }
}
