using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace SyraRia.FPL
{
    /// <summary>
    /// The metadata of a locked item, written encrypted after its content by CItemLocker and read
    /// back by CItemUnLocker: the owners' profile GUIDs (the first one keys the content), and the
    /// original file's times, attributes and length.
    /// </summary>
    class CFPLMetaData
    {
        public List<string> UserProfileGuids { get; set; } = new List<string>();
        public DateTime CreationTime { get; set; }
        public DateTime CreationTimeUtc { get; set; }
        public DateTime LastAccessTime { get; set; }
        public DateTime LastAccessTimeUtc { get; set; }
        public DateTime LastWriteTime { get; set; }
        public DateTime LastWriteTimeUtc { get; set; }
        public bool IsHidden { get; set; }
        public bool IsReadOnly { get; set; }
        public long FileLength { get; set; }

        /// <summary>The fields joined by '|', the GUIDs by ','; ToMetaData reads it back.</summary>
        public override string ToString()
        {
            return string.Join("|", string.Join(",", UserProfileGuids),
                CreationTime.ToString("o"), CreationTimeUtc.ToString("o"), LastAccessTime.ToString("o"),
                LastAccessTimeUtc.ToString("o"), LastWriteTime.ToString("o"), LastWriteTimeUtc.ToString("o"),
                IsHidden, IsReadOnly, FileLength);
        }

        public static CFPLMetaData ToMetaData(string strMetaData)
        {
            string[] lststrFields = strMetaData.Split('|');
            Func<int, DateTime> Time = i => DateTime.Parse(lststrFields[i], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return new CFPLMetaData
            {
                UserProfileGuids = new List<string>(lststrFields[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)),
                CreationTime = Time(1), CreationTimeUtc = Time(2), LastAccessTime = Time(3),
                LastAccessTimeUtc = Time(4), LastWriteTime = Time(5), LastWriteTimeUtc = Time(6),
                IsHidden = bool.Parse(lststrFields[7]), IsReadOnly = bool.Parse(lststrFields[8]),
                FileLength = long.Parse(lststrFields[9])
            };
        }

        /// <summary>The SHA-1 (20 bytes) of the metadata text, stored after it to detect tampering.</summary>
        public void GenerateHash(out byte[] lstbytHash_out)
        {
            using (SHA1 objSha1 = SHA1.Create())
            {
                lstbytHash_out = objSha1.ComputeHash(Encoding.Unicode.GetBytes(ToString()));
            }
        }
    }
}
