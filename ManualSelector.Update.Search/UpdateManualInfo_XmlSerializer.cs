using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Lorvolin.Common.DebugLog;

namespace ManualSelector.Update.Search
{
    /// <summary>
    /// Reads the update-info file and writes the target list, as plain XmlSerializer XML.
    /// </summary>
    class UpdateManualInfo_XmlSerializer
    {
        private CDebugLog cDebLog = new CDebugLog();

        public bool LoadUpdateListFile(string path, ref List<DataForAnyOS_UpdateManualInfo> list)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<DataForAnyOS_UpdateManualInfo>));
                using (StreamReader reader = new StreamReader(path))
                {
                    list = (List<DataForAnyOS_UpdateManualInfo>)serializer.Deserialize(reader);
                }
                return true;
            }
            catch (Exception ex)
            {
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR, "LoadUpdateListFile failed : {0}\n\t path = {1}", ex.Message, path);
                return false;
            }
        }

        /// <summary>
        /// Writes list to path, making its folder. With append the XML is added after what the file
        /// holds; otherwise the file is replaced.
        /// </summary>
        public bool SaveTargetListFile(string path, List<UpdateManualInfo> list, bool append)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                XmlSerializer serializer = new XmlSerializer(typeof(List<UpdateManualInfo>));
                using (StreamWriter writer = new StreamWriter(path, append, Encoding.UTF8))
                {
                    serializer.Serialize(writer, list);
                }
                return true;
            }
            catch (Exception ex)
            {
                cDebLog.OutWithTag(this, DBGLEVEL.DBGLVL_ERR, "SaveTargetListFile failed : {0}\n\t path = {1}", ex.Message, path);
                return false;
            }
        }
    }
}
