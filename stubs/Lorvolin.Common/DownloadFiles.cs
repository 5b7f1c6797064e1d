// Stand-in for the maker's Lorvolin.Common.DownloadFiles: one asynchronous HTTP download at a time
// through WebClient.
using System;
using System.ComponentModel;
using System.IO;
using System.Net;

namespace Lorvolin.Common.DownloadFiles
{
    public class CDownloadFiles : IDisposable
    {
        private WebClient client;

        public event AsyncCompletedEventHandler DownloadFinished;
        public event DownloadProgressChangedEventHandler DownloadProgressChanged;

        /// <summary>
        /// Starts downloading uri to destPath, making its folder. The outcome arrives in
        /// DownloadFinished; false when the download could not be started.
        /// </summary>
        public bool StartDownload(Uri uri, string destPath)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destPath)));
                // A new client each time, so the next download may start from DownloadFinished.
                Dispose();
                client = new WebClient();
                client.DownloadFileCompleted += (sender, e) => DownloadFinished?.Invoke(this, e);
                client.DownloadProgressChanged += (sender, e) => DownloadProgressChanged?.Invoke(this, e);
                client.DownloadFileAsync(uri, destPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (client != null)
                client.Dispose();
            client = null;
        }
    }
}
