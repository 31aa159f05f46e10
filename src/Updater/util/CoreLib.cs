using System;
using System.Security.Cryptography;
using System.Text;

namespace Updater.util
{
    public class CoreLib
    {
        /// <summary>
        /// A stable code of this machine: the MD5 of its name.
        /// </summary>
        public static string getMachineCode()
        {
            return Md5(Environment.MachineName);
        }

        /// <summary>
        /// Signature of a request: the MD5 of json + token + timestamp.
        /// </summary>
        public static string getApisigne(string json, string token, string timestamp)
        {
            return Md5(json + token + timestamp);
        }

        private static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
