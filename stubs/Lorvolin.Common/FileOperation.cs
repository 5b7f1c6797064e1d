// Stand-in for the maker's Lorvolin.Common.FileOperation: file calls that answer false instead of throwing.
using System;
using System.IO;

namespace Lorvolin.Common.FileOperation
{
    public static class CFileOperate
    {
        public static bool FileExists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// Copies src to dest, making dest's folder; false on failure, such as a file in use.
        /// </summary>
        public static bool CopyFile(string src, string dest, bool overwrite)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dest)));
                File.Copy(src, dest, overwrite);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool DeleteFile(string path)
        {
            try
            {
                File.Delete(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
