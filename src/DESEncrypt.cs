using System;
using System.Security.Cryptography;
using System.Text;

namespace PosServer
{
    /// <summary>
    /// DES over UTF-8 text, the cipher text as Base64: stored database passwords and the
    /// registration record sent to the registration website.
    /// </summary>
    public static class DESEncrypt
    {
        static readonly byte[] Key = Encoding.ASCII.GetBytes("PosServe");

        public static string Encrypt(string text)
        {
            using (DES des = DES.Create())
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(des.CreateEncryptor(Key, Key).TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Decrypt(string text)
        {
            using (DES des = DES.Create())
            {
                byte[] data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(des.CreateDecryptor(Key, Key).TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
