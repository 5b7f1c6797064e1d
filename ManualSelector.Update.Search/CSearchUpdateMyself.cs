/*
 * Gives the inherited update search a URL for update info, joined from two constants.
 */
namespace ManualSelector.Update.Search
{
    class CSearchUpdateMyself : CSearchUpdate
    {
        protected override string setUpdateInfoFile()
        {
            // Plain concatenation, so no separator is inserted between the two constants.
            string url = AppConstants.MANUCFG_SERVER_LOOT + AppConstants.LASTEST_MANUAL_UPDATEINFO;
            return url;
        }
    }
}
