/*
 * Command-line verbs that call the utilities through CTBAUtilitiesFactory and print what comes
 * back; each takes the arguments after the verb name and returns 0.
 */
using System;
using System.Text;
using SyraRia.TBAUtilities;

namespace Host
{
    // 001: the COM facade CTBAUtilitiesFactory -> IDBTBAUtilities.
    public static partial class Verbs
    {
        /// <summary>
        /// Builds a new factory and instance on each access; encrypt_decrypt keeps one in util so
        /// that its three calls share it.
        /// </summary>
        private static IDBTBAUtilities Utilities { get { return new CTBAUtilitiesFactory().GetInstance(); } }

        /// <summary>ini-write SECTION KEY VALUE</summary>
        public static int ini_write(string[] a)
        {
            // Needs three arguments; fewer make a[2] throw, and Main's Invoke then wraps that in a
            // TargetInvocationException.
            Console.WriteLine(Utilities.Write(a[0], a[1], a[2]));
            return 0;
        }

        /// <summary>ini-read SECTION KEY</summary>
        public static int ini_read(string[] a)
        {
            string value = "";
            bool ok = Utilities.Read(a[0], a[1], ref value);
            // On a failed read this prints False with whatever value Read left, starting from an
            // empty string.
            Console.WriteLine(ok + " " + value);
            return 0;
        }

        /// <summary>encrypt-decrypt TEXT: with a random 16-character key and 8-character IV</summary>
        public static int encrypt_decrypt(string[] a)
        {
            IDBTBAUtilities util = Utilities;
            // A fresh random key and IV each run, so the printed key, IV and encrypted bytes
            // change from run to run.
            string key = util.GetRndStrOnlyFor(16, true, true), iv = util.GetRndStrOnlyFor(8, true, true);
            byte[] encrypted, decrypted;
            bool ok = util.EncryptByteToByte(Encoding.UTF8.GetBytes(a[0]), key, iv, out encrypted);
            Console.WriteLine("key " + key + " iv " + iv + " encrypted " + ok + " " + Convert.ToBase64String(encrypted));
            // Decrypts with the same key and IV, so the printed text should match the argument
            // when both calls succeed.
            ok = util.DecryptByteFromByte(encrypted, key, iv, out decrypted);
            Console.WriteLine("decrypted " + ok + " " + Encoding.UTF8.GetString(decrypted));
            return 0;
        }

        /// <summary>data-dir</summary>
        public static int data_dir(string[] a)
        {
            string path = "";
            Utilities.GetDataDirPath(ref path);
            Console.WriteLine(path);
            return 0;
        }

        /// <summary>reg-write FULLKEY VALUENAME VALUE (FULLKEY starts with HKEY_LOCAL_MACHINE\)</summary>
        public static int reg_write(string[] a)
        {
            Utilities.WriteRegistry(a[0], a[1], a[2]);
            return 0;
        }

        /// <summary>reg-read KEY VALUENAME (under HKEY_LOCAL_MACHINE)</summary>
        public static int reg_read(string[] a)
        {
            string value;
            Utilities.ReadRegistry(a[0], a[1], out value);
            Console.WriteLine(value);
            return 0;
        }
    }
}
