using System;
using System.Security.Cryptography;
using System.Text;

namespace CommonFunc.Tools
{
    /// <summary>
    /// Decrypts the values of ConnectionConfig.Config: DES (CBC, PKCS7) on Base64 text.
    /// </summary>
    public class DESProvider
    {
        // Serves as both key and IV.
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("CfMes#08");

        public static string DecryptString(string encrypted)
        {
            if (string.IsNullOrEmpty(encrypted))
                return "";
            byte[] data = Convert.FromBase64String(encrypted);
            using (DES des = DES.Create())
            using (ICryptoTransform decryptor = des.CreateDecryptor(Key, Key))
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
