/*
 * Gathers what the rest of the updater shares: the server addresses read from the settings, the
 * update-info file name, the log and temp folders, the copy retry count, the exit codes and the
 * names of the instance locks.
 */
using System;
using System.IO;
using ManualSelector.Update.Search.Properties;

namespace ManualSelector.Update.Search
{
    static class AppConstants
    {
        /// <summary>
        /// Address whose answer tells that the update server can be reached (from the settings).
        /// </summary>
        public static string ASKPC_SERVER_LOOT
        {
            get { return Settings.Default.AskPcServerLoot; }
        }

        /// <summary>
        /// Base address of the update-info files, ending with a separator (from the settings).
        /// </summary>
        public static string MANUCFG_SERVER_LOOT
        {
            get { return Settings.Default.ManuCfgServerLoot; }
        }

        /// <summary>
        /// Appended directly to MANUCFG_SERVER_LOOT by CManuCfg, which is why that base address
        /// must end with a separator.
        /// </summary>
        public const string LASTEST_MANUAL_UPDATEINFO = "LastestManualUpdateInfo.xml";

        public static readonly string APP_LOG_FOLDER_PATH = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ManualSelector", "Update", "Log");
        public static readonly string TEMP_FOLDER_PATH = Path.Combine(Path.GetTempPath(), "ManualSelectorUpdate");
        /// <summary>
        /// The tests expect the [LastestUpdate] placeholder to expand to this folder followed by a
        /// backslash.
        /// </summary>
        public static readonly string TEMP_LASTEST_MANUSEL_FOLDER_PATH = Path.Combine(TEMP_FOLDER_PATH, "LastestManuSel");

        public const int COPY_TRY_MAX = 3;

        public const int APP_RESULT_SUCCESS = 0;
        public const int APP_RESULT_FAIL = 1;
        /// <summary>
        /// A second instance refused by one of the locks below ends with this code (2).
        /// </summary>
        public const int APP_RESULT_UNDO = 2;
        public const int APP_RESULT_NO_EXIT_CODE = 3;

        /// <summary>
        /// Names starting with Local\ are held per user, while the Global\ name is held
        /// machine-wide.
        /// </summary>
        public const string SEARCH_LOCAL_MUTEX_NAME = @"Local\ManualSelectorUpdateSearch";
        public const string UPDATE_LOCAL_MUTEX_NAME = @"Local\ManualSelectorUpdateDownload";
        public const string UPDATE_GLOBAL_MUTEX_NAME = @"Global\ManualSelectorUpdateDownload";
    }
}
