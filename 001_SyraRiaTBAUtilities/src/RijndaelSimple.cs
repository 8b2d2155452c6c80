using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SyraRia.URLupdater
{
    /// <summary>
    /// Rijndael encryption of a string to Base64 and back, with the key and IV derived from this
    /// class's passphrase: the trial file's line and the data the web links carry.
    /// </summary>
    public static class RijndaelSimple
    {
        private const string m_strPassPhrase = "SyraRia.URLupdater";
        private static readonly byte[] m_byteSalt = Encoding.ASCII.GetBytes("RijndaelSimple");

        private static RijndaelManaged CreateAlgorithm()
        {
            PasswordDeriveBytes derived = new PasswordDeriveBytes(m_strPassPhrase, m_byteSalt);
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Key = derived.GetBytes(32);
            rijndael.IV = derived.GetBytes(16);
            return rijndael;
        }

        public static string Encrypt(string plainText)
        {
            using (RijndaelManaged rijndael = CreateAlgorithm())
            {
                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                byte[] cipher = rijndael.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                return Convert.ToBase64String(cipher);
            }
        }

        public static string Decrypt(string cipherText)
        {
            using (RijndaelManaged rijndael = CreateAlgorithm())
            {
                byte[] cipher = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(rijndael.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }
}
