// Stand-in for the maker's Lorvolin.Common.HashSHA256: a file's SHA-256 as lowercase hex text, the
// format that the update-info data uses.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Lorvolin.Common.HashSHA256
{
    public class CHashSHA256
    {
        public bool GetHashFromFile(string path, ref string hash)
        {
            try
            {
                using (FileStream stream = File.OpenRead(path))
                using (SHA256 sha256 = SHA256.Create())
                {
                    hash = BitConverter.ToString(sha256.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
