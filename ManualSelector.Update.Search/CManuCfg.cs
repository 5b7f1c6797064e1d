namespace ManualSelector.Update.Search
{
    class CManuCfg
    {
        /// <summary>
        /// The update-info file's address on the server from the settings; false when no server is
        /// set.
        /// </summary>
        public bool GetDLPath_UpdateInfoFile(ref string path)
        {
            string serverLoot = AppConstants.MANUCFG_SERVER_LOOT;
            if (string.IsNullOrWhiteSpace(serverLoot))
                return false;
            path = serverLoot + AppConstants.LASTEST_MANUAL_UPDATEINFO;
            return true;
        }
    }
}
