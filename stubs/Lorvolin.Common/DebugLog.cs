// Stand-in for the maker's Lorvolin.Common.DebugLog: writes each log call as one line to standard error.
using System;

namespace Lorvolin.Common.DebugLog
{
    public enum DBGLEVEL
    {
        DBGLVL_ERR,
        DBGLVL_INFO,
    }

    /// <summary>
    /// Colors that callers pass as an int level to mark their own lines.
    /// </summary>
    public enum Colors
    {
        Blue = 10,
        Yellow = 11,
    }

    public class CDebugLog
    {
        public const int LOG_ERROR = (int)DBGLEVEL.DBGLVL_ERR;
        public const int LOG_INFO = (int)DBGLEVEL.DBGLVL_INFO;

        public void OutWithTag(object tag, DBGLEVEL level, string format, params object[] args)
        {
            OutWithTag(tag, (int)level, format, args);
        }

        /// <summary>
        /// The text is formatted only when arguments are given, so a message holding braces is
        /// written as it is.
        /// </summary>
        public void OutWithTag(object tag, int level, string format, params object[] args)
        {
            string tagName = tag as string ?? (tag == null ? "" : tag.GetType().Name);
            string text = (args != null && args.Length > 0) ? string.Format(format, args) : format;
            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} : {3}", DateTime.Now, level, tagName, text);
        }
    }
}
