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
    public class SearchJobTests
    {
        [Theory]
        [InlineData(DialogResult.OK, AppConstants.APP_RESULT_SUCCESS)]
        [InlineData(DialogResult.Cancel, AppConstants.APP_RESULT_UNDO)]
        public void SearchForm_AsksToStartTheDownload_WhenUpdatesAreFound(DialogResult answer, int expectedExitCode)
        {
            using (var server = new TestServer())
            {
                server.WriteUpdateInfo(server.AddManual("new.txt", "rev 2"));
                var messages = new List<string>();

                int exitCode = TestServer.RunForm(new SearchForm(), answer, messages);

                Assert.Equal(new[] { Resources.UpdateDetected }, messages);
                Assert.Equal(expectedExitCode, exitCode);
            }
        }

        [Theory]
        [InlineData(true, nameof(Resources.NoUpdateAvailable))]
        [InlineData(false, nameof(Resources.ErrorNoInternetConnection))]
        public void SearchForm_TellsAndUndoes_WhenNothingToUpdateOrNoServer(bool serverAnswers, string message)
        {
            using (var server = new TestServer(serverAnswers))
            {
                File.WriteAllText(Path.Combine(server.LocalFolder, "current.txt"), "rev 2");
                server.WriteUpdateInfo(server.AddManual("current.txt", "rev 2"));
                var messages = new List<string>();

                int exitCode = TestServer.RunForm(new SearchForm(), DialogResult.OK, messages);

                Assert.Equal(new[] { Resources.ResourceManager.GetString(message) }, messages);
                Assert.Equal(AppConstants.APP_RESULT_UNDO, exitCode);
            }
        }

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
            using (var server = new TestServer())
            {
                Search(out CSearchUpdate.SearchResult result);

                Assert.Equal(CSearchUpdate.SearchResult.FailedSearch, result);
            }
        }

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
