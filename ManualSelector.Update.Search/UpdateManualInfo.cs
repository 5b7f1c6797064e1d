using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ManualSelector.Update.Search
{
    /// <summary>
    /// State of one step (download or move) for one manual. Cancel marks a step not yet tried.
    /// </summary>
    public enum MANUUPDATE_RESULT
    {
        Cancel,
        Operating,
        Success,
        Failed,
        Quit,
        Untargeted,
    }

    /// <summary>
    /// One manual of the update-info file, with the state of its update.
    /// </summary>
    public class UpdateManualInfo
    {
        public string DisplayName { get; set; }
        public string DownloadPath { get; set; }
        public string LocalPath { get; set; }
        public string FileHush { get; set; }
        public bool OnlyIfOriginalExist { get; set; }
        public long FileSize { get; set; }
        public string TempPath { get; set; }
        public MANUUPDATE_RESULT HasDownloaded { get; set; } = MANUUPDATE_RESULT.Cancel;
        public MANUUPDATE_RESULT HasMoved { get; set; } = MANUUPDATE_RESULT.Cancel;

        [XmlIgnore]
        public ListViewItem ListItem { get; set; } = new ListViewItem();
        [XmlIgnore]
        public ListViewItem.ListViewSubItem ListsubStatesItem { get; set; } = new ListViewItem.ListViewSubItem();
        [XmlIgnore]
        public ListViewItem.ListViewSubItem ListsubProgressItem { get; set; } = new ListViewItem.ListViewSubItem();
    }

    /// <summary>
    /// The manuals of the update-info file for one OS.
    /// </summary>
    public class DataForAnyOS_UpdateManualInfo
    {
        public string TargetOS { get; set; }
        public List<UpdateManualInfo> ListUpdateManualInfo { get; set; } = new List<UpdateManualInfo>();
    }
}
