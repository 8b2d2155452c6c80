using System.IO;
using System.Threading;

namespace SyraRia.FPL
{
    /// <summary>Removes locked copies and partly written files.</summary>
    class CItemShredder
    {
        /// <summary>Overwrites the file's content with zeros, then deletes it.</summary>
        public static void ShredFile(string strFileName)
        {
            using (FileStream fsFile = new FileStream(strFileName, FileMode.Open, FileAccess.Write))
            {
                byte[] lstbytZeros = new byte[65536];
                for (long lLeft = fsFile.Length; lLeft > 0; lLeft -= lstbytZeros.Length)
                {
                    fsFile.Write(lstbytZeros, 0, (int)System.Math.Min(lLeft, lstbytZeros.Length));
                }
            }
            File.Delete(strFileName);
        }

        /// <summary>Deletes the file, trying up to nAttempts times while it is still held open.</summary>
        public static void DeleteFile(string strFileName, int nAttempts)
        {
            for (int i = 0; i < nAttempts; i++)
            {
                try
                {
                    File.Delete(strFileName);
                    return;
                }
                catch (IOException)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
