/*
 * Derives a 32-byte key and a 16-byte initialization vector from a guid or a string with
 * PasswordDeriveBytes, using two fixed salts built once in the static constructor. Both values
 * come from consecutive GetBytes calls on one generator, so the IV is the next 16 bytes of the
 * same stream. The same input always yields the same pair.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace SyraRia.FPL
{
    class KeyGenerator
    {
        /// <summary>
        /// Salt for the string overload and the guid overload that uses the guid's text.
        /// </summary>
        public static byte[] m_lstbytSaltForKey;

        /// <summary>
        /// Separate salt used only when deriving metadata keys.
        /// </summary>
        public static byte[] m_lstbytSaltForMetaDataKey;

        static KeyGenerator()
        {
            string strSalt = "Salt " +
                             "For " +
                             "File " +
                             "and " +
                             "Program " +
                             "Lock " +
                             "module";
            m_lstbytSaltForKey = Encoding.ASCII.GetBytes(strSalt);

            m_lstbytSaltForMetaDataKey = new Guid("95B3A358-" +
                                                  "73AB-" +
                                                  "4d32-" +
                                                  "BE8D-" +
                                                  "9A4B97A59C3B").ToByteArray();
        } 

        /// <summary>
        /// Uses the guid's string form as password, so it yields the same key and IV as the string
        /// overload given gdUserGuid.ToString().
        /// </summary>
        public static void GenerateKey(Guid gdUserGuid, out byte[] lstbytEncryptionKey_out, out byte[] lstbytInitializationVector_out)
        {
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(gdUserGuid.ToString(), m_lstbytSaltForKey);
            lstbytEncryptionKey_out = pdb.GetBytes(32);
            lstbytInitializationVector_out = pdb.GetBytes(16);
        }

        public static void GenerateKey(string strEncryptionStringForKey, out byte[] lstbytEncryptionKey_out, out byte[] lstbytInitializationVector_out)
        {
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(strEncryptionStringForKey, m_lstbytSaltForKey);
            lstbytEncryptionKey_out = pdb.GetBytes(32);
            lstbytInitializationVector_out = pdb.GetBytes(16);
        }

        /// <summary>
        /// A new overloaded parameter added for creating new key from Guid.
        /// This is added to restrict changes to Meta Data.
        /// </summary>
        public static void GenerateKey(Guid gdGuidForEncryption, out byte[] lstbytEncryptionKey_out, out byte[] lstbytInitializationVector_out, bool bIsKeyGeneratedForMetaData)
        {
            // When bIsKeyGeneratedForMetaData is false, both outputs stay null.
            lstbytEncryptionKey_out = null;
            lstbytInitializationVector_out = null;
            if (bIsKeyGeneratedForMetaData)
            {
                byte[] lstbytSaltForKey = m_lstbytSaltForMetaDataKey;
                // Uses the guid's 16 raw bytes rather than its text, with the metadata salt, so
                // the result differs from the other overloads for the same guid.
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(gdGuidForEncryption.ToByteArray(), lstbytSaltForKey);
                lstbytEncryptionKey_out = pdb.GetBytes(32);
                lstbytInitializationVector_out = pdb.GetBytes(16);
            }
        }
    }
}
