/*
 * Checks that ConvertSpetialPath.Convert expands a leading bracketed placeholder, ignoring case
 * and with or without an underscore, to the program folder, the latest-update temp folder or a
 * registry key prefix. Unknown placeholders pass through unchanged, and blank input gives null.
 */
using System;
using System.IO;
using ManualSelector.Update.Search;
using Xunit;

namespace SrchUpdt.Tests
{
    public class ConvertSpetialPathTests
    {
        [Fact]
        public void Convert_ExpandsEachPlaceholderSpelling_AndKeepsUnknownOnes()
        {
            // The program folder is the folder of the assembly that holds ConvertSpetialPath,
            // ending with a backslash.
            string manuselDir = Path.GetDirectoryName(typeof(ConvertSpetialPath).Assembly.Location) + "\\";
            string lastest = AppConstants.TEMP_LASTEST_MANUSEL_FOLDER_PATH + "\\";

            Assert.Equal(manuselDir + @"Manuals\a.pdf", ConvertSpetialPath.Convert(@"[ManuselDir]Manuals\a.pdf"));
            Assert.Equal(manuselDir + "a.pdf", ConvertSpetialPath.Convert("[MANUSELDIR]a.pdf"));
            Assert.Equal(lastest + "a.pdf", ConvertSpetialPath.Convert("[lastest_update]a.pdf"));
            Assert.Equal(lastest + "a.pdf", ConvertSpetialPath.Convert("[LastestUpdate]a.pdf"));
            Assert.Equal(@"Software\Lorvolin\Key", ConvertSpetialPath.Convert("[RegKeyLorvolin]Key"));
            Assert.Equal("[Unknown]a.pdf", ConvertSpetialPath.Convert("[Unknown]a.pdf"));
            Assert.Null(ConvertSpetialPath.Convert("  "));
        }

        [Fact]
        public void Convert_PointsWow6432NodeKeysAtTheProcessorsView()
        {
            // The Wow6432Node segment is kept only on a 64-bit OS, so the expected value depends
            // on the machine running the test.
            string expected = Environment.Is64BitOperatingSystem
                ? @"Software\Wow6432Node\Lorvolin\"
                : @"Software\Lorvolin\";

            Assert.Equal(expected, ConvertSpetialPath.Convert("[RegKeyWow6432NodeLorvolin]"));
        }
    }
}
