/*
 * Returns a string of LenOf characters, each chosen from lower-case letters and optionally
 * upper-case letters and digits, using cryptographic random bytes.
 */
using System.Security.Cryptography;
using System.Text;

namespace SyraRia.TBAUtilities
{
    /// <summary>
    /// Random strings for keys and IVs: lower-case letters, plus upper-case letters and digits when asked.
    /// </summary>
    public class RandomStr
    {
        private const string m_strLower = "abcdefghijklmnopqrstuvwxyz";
        private const string m_strUpper = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string m_strDigits = "0123456789";

        public string GetRndStrOnlyFor(int LenOf, bool bUseUpper, bool bUseNumber)
        {
            // The alphabet has 26, 36, 52 or 62 characters depending on the two flags; a LenOf of
            // 0 gives an empty string.
            string chars = m_strLower + (bUseUpper ? m_strUpper : "") + (bUseNumber ? m_strDigits : "");
            byte[] random = new byte[LenOf];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(random);
            }
            StringBuilder result = new StringBuilder(LenOf);
            foreach (byte b in random)
            {
                // With all sets (62 chars), byte 200 gives 200 % 62 = 14, which is 'o'.
                result.Append(chars[b % chars.Length]);
            }
            return result.ToString();
        }
    }
}
