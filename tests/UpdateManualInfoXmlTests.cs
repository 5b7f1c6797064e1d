/*
 * Tests UpdateManualInfo_XmlSerializer reading and writing. Loading must parse
 * LastestManualUpdateInfo.xml from the test's base directory and return false for a missing path.
 * Saving a target list must create its folder, replace an existing file instead of appending, and
 * leave the list-view item's text out of the XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Lorvolin.Common.WinVersion;
using ManualSelector.Update.Search;
using Xunit;

namespace SrchUpdt.Tests
{
    public class UpdateManualInfoXmlTests
    {
        [Fact]
        public void LoadUpdateListFile_ReadsTheExampleUpdateInfo_AndFailsOnAMissingFile()
        {
            var serializer = new UpdateManualInfo_XmlSerializer();
            var list = new List<DataForAnyOS_UpdateManualInfo>();

            // The list is filled by ref. Single then fails unless exactly one entry targets this
            // machine's OS.
            Assert.True(serializer.LoadUpdateListFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LastestManualUpdateInfo.xml"), ref list));
            List<UpdateManualInfo> manuals = list.Single(d => d.TargetOS == new CWinVersion().OSType).ListUpdateManualInfo;
            // The example lists two manuals for this OS in this order, and only the second is
            // conditional.
            Assert.Equal(new[] { false, true }, manuals.Select(m => m.OnlyIfOriginalExist));
            // 64 is the length of a hex SHA-256, as TestServer.Sha256 produces.
            Assert.All(manuals, m => Assert.Equal(64, m.FileHush.Length));
            Assert.All(manuals, m => Assert.Equal(MANUUPDATE_RESULT.Cancel, m.HasDownloaded));

            // A fresh folder guarantees the file is absent; loading must return false rather than
            // throw.
            Assert.False(serializer.LoadUpdateListFile(Path.Combine(TestServer.NewFolder(), "missing.xml"), ref list));
        }

        [Fact]
        public void SaveTargetListFile_MakesTheFolder_ReplacesTheFile_AndLeavesOutTheListView()
        {
            var serializer = new UpdateManualInfo_XmlSerializer();
            // The target subfolder doesn't exist yet, so the save must create it.
            string path = Path.Combine(TestServer.NewFolder(), "target", "20260101000000.xml");
            var manual = new UpdateManualInfo { DisplayName = "a", HasDownloaded = MANUUPDATE_RESULT.Success };
            manual.ListsubStatesItem.Text = "Complete";

            Assert.True(serializer.SaveTargetListFile(path, new List<UpdateManualInfo> { manual }, false));
            // Saving to the same path again must succeed, and the single root element found below
            // shows the file was replaced.
            Assert.True(serializer.SaveTargetListFile(path, new List<UpdateManualInfo> { manual }, false));

            string saved = File.ReadAllText(path);
            Assert.Single(Regex.Matches(saved, "<ArrayOfUpdateManualInfo"));
            Assert.Contains("<HasDownloaded>Success</HasDownloaded>", saved);
            // ListsubStatesItem's text was set to Complete, so its absence shows the list-view
            // item is not serialized.
            Assert.DoesNotContain("Complete", saved);
        }
    }
}
