/*
 * Starts a second SrchUpdt.exe through mono while the test holds one of the three instance locks.
 * The test checks that the program logs its start, names whether this user or another user holds
 * the lock, wakes no window, logs its end, and exits with APP_RESULT_UNDO.
 */
using System;
using System.Diagnostics;
using System.IO;
using Lorvolin.Common.MultipleInstancePreventer;
using ManualSelector.Update.Search;
using Xunit;

namespace SrchUpdt.Tests
{
    public class ProgramTests
    {
        [Theory]
        [InlineData(AppConstants.SEARCH_LOCAL_MUTEX_NAME, "/s", "This user is already running this app.")]
        [InlineData(AppConstants.UPDATE_LOCAL_MUTEX_NAME, "/d /s", "This user is already running this app.")]
        [InlineData(AppConstants.UPDATE_GLOBAL_MUTEX_NAME, "/d /s", "Another user is running this app.")]
        public void SecondInstance_LogsAndExitsWithUndo_WhileAnotherProcessRuns(string mutexName, string arguments, string logged)
        {
            // The lock is held by the test's own process, so the started program meets it as it
            // would meet another running instance.
            using (var running = new CMultipleInstancePreventer(mutexName, false))
            {
                Assert.True(running.GetMutex());
                // With /d the program competes for the download locks, and the Global one is
                // reported as held by another user.
                var start = new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SrchUpdt.exe")}\" {arguments}")
                {
                    UseShellExecute = false,
                    RedirectStandardError = true,
                };
                using (Process second = Process.Start(start))
                {
                    // A program still running after 30 seconds is killed, so a hang cannot block
                    // the test run.
                    if (!second.WaitForExit(30000))
                        second.Kill();
                    string log = second.StandardError.ReadToEnd();

                    Assert.Equal(AppConstants.APP_RESULT_UNDO, second.ExitCode);
                    Assert.Contains("Search Update Files :  !!!  Start  !!!", log);
                    Assert.Contains(logged, log);
                    Assert.DoesNotContain("Wakeup", log);
                    Assert.Contains("Search Update Files :  !!!  End with 2  !!!", log);
                }
            }
        }
    }
}
