// Stand-in for the maker's Lorvolin.Common.MultipleInstancePreventer: a named lock held across
// processes through a locked file, since Mono's named mutexes are per process. "Local\" names are
// per user, "Global\" names machine-wide.
using System;
using System.IO;

namespace Lorvolin.Common.MultipleInstancePreventer
{
    public class CMultipleInstancePreventer : IDisposable
    {
        private readonly string lockFilePath;
        private FileStream lockFile;

        /// <summary>
        /// With initiallyOwned, the name is taken at once, as GetMutex would.
        /// </summary>
        public CMultipleInstancePreventer(string name, bool initiallyOwned)
        {
            string folder = name.StartsWith(@"Global\", StringComparison.Ordinal)
                ? Path.GetTempPath()
                : Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string fileName = name.Substring(name.IndexOf('\\') + 1);
            foreach (char c in Path.GetInvalidFileNameChars())
                fileName = fileName.Replace(c, '_');
            lockFilePath = Path.Combine(folder, fileName + ".lock");
            if (initiallyOwned)
                GetMutex();
        }

        /// <summary>
        /// True when this instance now holds the name; false while another process holds it.
        /// </summary>
        public bool GetMutex()
        {
            if (lockFile != null)
                return true;
            FileStream stream = null;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(lockFilePath));
                stream = new FileStream(lockFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
                stream.Lock(0, 1);
                lockFile = stream;
                return true;
            }
            catch (Exception)
            {
                if (stream != null)
                    stream.Dispose();
                return false;
            }
        }

        public void Dispose()
        {
            if (lockFile != null)
                lockFile.Dispose();
            lockFile = null;
        }
    }
}
