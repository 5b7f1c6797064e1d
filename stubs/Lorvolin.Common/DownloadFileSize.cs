// Stand-in for the maker's Lorvolin.Common.DownloadFileSize: asks the server for a file's size.
using System;
using System.Net;

namespace Lorvolin.Common.DownloadFileSize
{
    public class CDownloadFileSize
    {
        /// <summary>
        /// The Content-Length that the server gives for uri; false when it gives none.
        /// </summary>
        public bool GetDownloadFileSize(Uri uri, out long size)
        {
            size = 0;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.Method = "HEAD";
                using (WebResponse response = request.GetResponse())
                {
                    size = response.ContentLength;
                }
            }
            catch (Exception)
            {
                size = 0;
                return false;
            }
            if (size < 0)
            {
                size = 0;
                return false;
            }
            return true;
        }
    }
}
