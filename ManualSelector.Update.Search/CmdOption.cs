/*
 * Tells whether /d (download) or /s (silent search) appears among the command-line arguments, in
 * any position, matched as a whole word and ignoring case.
 */
using System;

namespace ManualSelector.Update.Search
{
    static class CmdOption
    {
        private const string DOWNLOAD_OPTION = "/d";
        private const string SILENT_SEARCH_OPTION = "/s";

        public static bool IsDownloadOpt()
        {
            return hasOption(DOWNLOAD_OPTION);
        }

        public static bool IsSilentSearchOpt()
        {
            return hasOption(SILENT_SEARCH_OPTION);
        }

        private static bool hasOption(string option)
        {
            // Element 0 is the program's own path.
            string[] args = Environment.GetCommandLineArgs();
            // "/D" matches, but "/dx" does not, because the whole argument is compared.
            for (int i = 1; i < args.Length; i++)
            {
                if (string.Equals(args[i], option, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
