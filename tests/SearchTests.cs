/*
 * Tests the update search end to end against a local HTTP server from TestServer. The SearchForm
 * cases cover what it shows and the exit code it sets when updates are found, when there is
 * nothing to update, when no server answers, and when its helper can't start. The
 * CSearchUpdateManual case checks which listed manuals it keeps, and the LaunchAsAdmin case checks
 * that arguments reach the helper unchanged. Each test builds a TestServer, which points the
 * settings at itself, and writes the update listing for this OS. It then drives the form through
 * RunForm, or the search through Search, which waits for the callback and reads GetResult.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ManualSelector.Update.Search;
using ManualSelector.Update.Search.Properties;
using Xunit;

namespace SrchUpdt.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// RunForm gives this answer only to FormAskStartDownload. OK must end in
        /// APP_RESULT_SUCCESS and Cancel in APP_RESULT_UNDO.
        /// </summary>
        [Theory]
        [InlineData(DialogResult.OK, AppConstants.APP_RESULT_SUCCESS)]
        [InlineData(DialogResult.Cancel, AppConstants.APP_RESULT_UNDO)]
        public void SearchForm_AsksToStartTheDownload_WhenUpdatesAreFound(DialogResult answer, int expectedExitCode)
        {
            using (var server = new TestServer())
            {
                // One listed manual with no local copy and no OnlyIfOriginalExist flag, which the
                // search keeps as an update (see the filtering test below).
                server.WriteUpdateInfo(server.AddManual("new.txt", "rev 2"));
                var messages = new List<string>();

                int exitCode = TestServer.RunForm(new SearchForm(), answer, messages);

                // Exactly one dialog may appear, and its first label must read the update notice.
                Assert.Equal(new[] { Resources.UpdateDetected }, messages);
                Assert.Equal(expectedExitCode, exitCode);
            }
        }

        [Fact]
        public void SearchForm_Undoes_WhenTheElevatedHelperDoesNotStart()
        {
            // A helper that can't be started, as when the elevation prompt is declined.
            string helper = Path.Combine(Path.GetDirectoryName(typeof(SearchForm).Assembly.Location), "lnchback.exe");
            // Plain text under an executable name, so starting it fails. The finally block deletes
            // it so later tests never find it.
            File.WriteAllText(helper, "not a program");
            try
            {
                using (var server = new TestServer())
                {
                    server.WriteUpdateInfo(server.AddManual("new.txt", "rev 2"));

                    int exitCode = TestServer.RunForm(new SearchForm(), DialogResult.OK, new List<string>());

                    Assert.Equal(AppConstants.APP_RESULT_UNDO, exitCode);
                }
            }
            finally
            {
                File.Delete(helper);
            }
        }

        /// <summary>
        /// The message is given by resource key and looked up at the assert. With serverAnswers
        /// false, TestServer sets the URLs but starts no process, so connections to the port are
        /// refused.
        /// </summary>
        [Theory]
        [InlineData(true, nameof(Resources.NoUpdateAvailable))]
        [InlineData(false, nameof(Resources.ErrorNoInternetConnection))]
        public void SearchForm_TellsAndUndoes_WhenNothingToUpdateOrNoServer(bool serverAnswers, string message)
        {
            using (var server = new TestServer(serverAnswers))
            {
                // The local copy has the same content the listing hashes, so this manual needs no
                // update.
                File.WriteAllText(Path.Combine(server.LocalFolder, "current.txt"), "rev 2");
                server.WriteUpdateInfo(server.AddManual("current.txt", "rev 2"));
                var messages = new List<string>();

                int exitCode = TestServer.RunForm(new SearchForm(), DialogResult.OK, messages);

                Assert.Equal(new[] { Resources.ResourceManager.GetString(message) }, messages);
                Assert.Equal(AppConstants.APP_RESULT_UNDO, exitCode);
            }
        }

        /// <summary>
        /// Case by case: current.txt matches its local copy and is dropped. outdated.txt differs
        /// and has a local original, so it is kept. absent-original.txt is conditional with no
        /// local file and is dropped. new.txt is unconditional and is kept. The OtherOS entry never
        /// appears, and the listing order is preserved.
        /// </summary>
        [Fact]
        public void Search_KeepsOnlyThisOSManualsThatNeedAnUpdate()
        {
            using (var server = new TestServer())
            {
                File.WriteAllText(Path.Combine(server.LocalFolder, "current.txt"), "rev 2");
                File.WriteAllText(Path.Combine(server.LocalFolder, "outdated.txt"), "rev 1");
                server.WriteUpdateInfo(
                    server.AddManual("current.txt", "rev 2"),
                    server.AddManual("outdated.txt", "rev 2", onlyIfOriginalExist: true),
                    server.AddManual("absent-original.txt", "rev 2", onlyIfOriginalExist: true),
                    server.AddManual("new.txt", "rev 2"));

                List<UpdateManualInfo> found = Search(out CSearchUpdate.SearchResult result);

                Assert.Equal(CSearchUpdate.SearchResult.Found, result);
                Assert.Equal(new[] { "outdated.txt", "new.txt" }, found.Select(m => m.DisplayName));
            }
        }

        [Fact]
        public void Search_Fails_WhenTheServerHasNoUpdateInfo()
        {
            // WriteUpdateInfo is never called, so the served folder lacks the listing file and the
            // search must report FailedSearch.
            using (var server = new TestServer())
            {
                Search(out CSearchUpdate.SearchResult result);

                Assert.Equal(CSearchUpdate.SearchResult.FailedSearch, result);
            }
        }

        [Fact]
        public void LaunchAsAdmin_HandsEachArgumentOverWhole_EvenOneEndingInABackslash()
        {
            // A helper beside SrchUpdt.exe that writes the arguments it gets, one a line.
            string helper = Path.Combine(Path.GetDirectoryName(typeof(LaunchAsAdmin).Assembly.Location), "argsback.sh");
            // Each run writes into a fresh temp folder, so an older args.txt can't satisfy the
            // assert.
            string received = Path.Combine(TestServer.NewFolder(), "args.txt");
            File.WriteAllText(helper, $"#!/bin/sh\nprintf '%s\\n' \"$@\" > '{received}'\n");
            // The helper is a sh script, so it must be marked executable first; this test relies
            // on a Unix shell.
            using (Process chmod = Process.Start("chmod", $"+x \"{helper}\""))
                chmod.WaitForExit();
            try
            {
                // A trailing backslash before a closing quote is where Windows-style argument
                // quoting can merge "C:\Manuals\" with "/d". The helper must still receive exactly
                // two lines.
                int? exitCode = new LaunchAsAdmin().RunAsAdmin("argsback.sh", null, new[] { @"C:\Manuals\", "/d" });

                Assert.Equal(0, exitCode);
                Assert.Equal(new[] { @"C:\Manuals\", "/d" }, File.ReadAllLines(received));
            }
            finally
            {
                File.Delete(helper);
            }
        }

        /// <summary>
        /// Runs a new CSearchUpdateManual until its callback fires, then lets GetResult fill the
        /// list by ref. The outcome comes back through result, and the search is disposed before
        /// returning.
        /// </summary>
        internal static List<UpdateManualInfo> Search(out CSearchUpdate.SearchResult result)
        {
            using (var search = new CSearchUpdateManual())
            {
                TestServer.RunToEnd(search);
                var list = new List<UpdateManualInfo>();
                result = search.GetResult(ref list);
                return list;
            }
        }
    }
}
