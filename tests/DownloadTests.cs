/*
 * Runs the manual update through MainForm and through CDownloadManualFiles directly, with manuals
 * prepared on a TestServer. The form tests answer with OK, collect the messages shown, and check
 * the exit code and the installed files. The direct tests check each manual's HasDownloaded and
 * HasMoved states and the overall ResultDL. Together they cover full success, a hash mismatch, one
 * missing file among good ones, and a server that does not answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ManualSelector.Update.Search;
using ManualSelector.Update.Search.Properties;
using Xunit;

namespace SrchUpdt.Tests
{
    public class DownloadTests
    {
        [Fact]
        public void MainForm_DownloadsChecksAndInstallsEachManual_ThenSavesTheTargetList()
        {
            using (var server = new TestServer())
            {
                File.WriteAllText(Path.Combine(server.LocalFolder, "a.txt"), "rev 1 of a");
                server.WriteUpdateInfo(server.AddManual("a.txt", "rev 2 of a"), server.AddManual("b.txt", "rev 2 of b"));
                // Marks the start of the run, less one second, so that this run's target list can
                // be told apart from older lists by its write time.
                DateTime start = DateTime.Now.AddSeconds(-1);
                var messages = new List<string>();

                int exitCode = TestServer.RunForm(new MainForm(), DialogResult.OK, messages);

                Assert.Equal(new[] { Resources.UpdateComplete }, messages);
                Assert.Equal(AppConstants.APP_RESULT_SUCCESS, exitCode);
                Assert.Equal("rev 2 of a", File.ReadAllText(Path.Combine(server.LocalFolder, "a.txt")));
                Assert.Equal("rev 2 of b", File.ReadAllText(Path.Combine(server.LocalFolder, "b.txt")));
                // Single fails the test unless exactly one list in the target folder was written
                // since start.
                string targetList = Directory.GetFiles(Path.Combine(AppConstants.APP_LOG_FOLDER_PATH, "target"))
                    .Where(f => File.GetLastWriteTime(f) >= start).Single();
                string saved = File.ReadAllText(targetList);
                Assert.Contains("<DisplayName>b.txt</DisplayName>", saved);
                Assert.Contains("<HasMoved>Success</HasMoved>", saved);
            }
        }

        [Fact]
        public void MainForm_FailsAndKeepsTheOriginal_WhenTheHashDoesNotMatch()
        {
            using (var server = new TestServer())
            {
                string local = Path.Combine(server.LocalFolder, "a.txt");
                File.WriteAllText(local, "rev 1");
                // The published hash belongs to other text, so the download completes but fails
                // its check. The local file must keep rev 1, and the run ends with
                // APP_RESULT_FAIL.
                server.WriteUpdateInfo(server.AddManual("a.txt", "rev 2", hash: TestServer.Sha256("rev 3")));
                var messages = new List<string>();

                int exitCode = TestServer.RunForm(new MainForm(), DialogResult.OK, messages);

                Assert.Equal(new[] { Resources.ErrorDownloadFailed }, messages);
                Assert.Equal(AppConstants.APP_RESULT_FAIL, exitCode);
                Assert.Equal("rev 1", File.ReadAllText(local));
            }
        }

        [Fact]
        public void Download_GoesOnAfterAFileThatFails_AndReportsTheFailure()
        {
            using (var server = new TestServer())
            {
                UpdateManualInfo gone = server.AddManual("gone.txt", "rev 2");
                // Removing the served copy makes gone.txt fail while good.txt still comes after it
                // in the list.
                File.Delete(Path.Combine(server.Folder, "gone.txt"));
                UpdateManualInfo good = server.AddManual("good.txt", "rev 2");

                var result = Download(gone, good);

                Assert.Equal(CDownloadManualFiles.DownloadManualResult.FailedDownload, result);
                Assert.Equal(MANUUPDATE_RESULT.Failed, gone.HasDownloaded);
                // Because the download failed, the move step is Quit and nothing reaches
                // LocalPath.
                Assert.Equal(MANUUPDATE_RESULT.Quit, gone.HasMoved);
                Assert.False(File.Exists(gone.LocalPath));
                Assert.Equal(MANUUPDATE_RESULT.Success, good.HasMoved);
                Assert.Equal("rev 2", File.ReadAllText(good.LocalPath));
            }
        }

        [Fact]
        public void Download_DownloadsNothing_WhenTheServerDoesNotAnswer()
        {
            // With no answer from the server, no download is attempted, so HasDownloaded keeps its
            // Cancel default.
            using (var server = new TestServer(answering: false))
            {
                UpdateManualInfo manual = server.AddManual("a.txt", "rev 2");

                var result = Download(manual);

                Assert.Equal(CDownloadManualFiles.DownloadManualResult.NotConnectedLorvolinServer, result);
                Assert.Equal(MANUUPDATE_RESULT.Cancel, manual.HasDownloaded);
            }
        }

        /// <summary>
        /// Runs the download as MainForm starts it, with each manual's temp path set.
        /// </summary>
        private static CDownloadManualFiles.DownloadManualResult Download(params UpdateManualInfo[] manuals)
        {
            // For example, a DownloadPath ending in gone.txt gives gone.txt directly under
            // TEMP_FOLDER_PATH.
            foreach (UpdateManualInfo manual in manuals)
                manual.TempPath = Path.Combine(AppConstants.TEMP_FOLDER_PATH, Path.GetFileName(manual.DownloadPath));
            using (var download = new CDownloadManualFiles())
            {
                download.ListUpdateManualInfo = manuals.ToList();
                // ResultDL and each manual's states are read only after the run has been driven to
                // its end.
                TestServer.RunToEnd(download);
                return download.ResultDL;
            }
        }
    }
}
