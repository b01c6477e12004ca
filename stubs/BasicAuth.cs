// Stand-in for the vendor's machine-ID libraries, Express and ExtExpress, which can't be had
// here: getHashType gives this computer's registration ID, worked out from the computer's name
// and the key array it was made with. It checks nothing.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Express
{
    public class BasicAuth
    {
        private readonly string[] keys;

        public BasicAuth(string[] keys)
        {
            this.keys = keys;
        }

        public string getHashType()
        {
            string source = Environment.MachineName.ToUpperInvariant() + "|" + string.Join("|", keys);
            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(source));
                return BitConverter.ToString(hash).Replace("-", "").Substring(0, 20);
            }
        }
    }
}

namespace ExtExpress
{
    public class BasicAuth : Express.BasicAuth
    {
        public BasicAuth(string[] keys) : base(keys)
        {
        }
    }
}
