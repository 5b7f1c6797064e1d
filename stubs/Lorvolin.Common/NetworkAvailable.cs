// Stand-in for the maker's Lorvolin.Common.NetworkAvailable: checks that a server answers over HTTP.
using System;
using System.Net;

namespace Lorvolin.Common.NetworkAvailable
{
    public class CNetworkAvailable
    {
        private const int TIMEOUT_MS = 10000;

        /// <summary>
        /// True when an HTTP request to url gets any answer, an error status included.
        /// </summary>
        public bool IsInternetConnectedCheckByHttp(string url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "HEAD";
                request.Timeout = TIMEOUT_MS;
                using (request.GetResponse())
                {
                    return true;
                }
            }
            catch (WebException ex)
            {
                return ex.Response != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
