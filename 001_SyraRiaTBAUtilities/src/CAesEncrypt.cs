/*
 * Encrypts and decrypts data with the Rijndael algorithm, using a key and IV supplied as strings,
 * and builds such strings from credentials returned by a native library. EncryptObjectToFile
 * serializes an object with BinaryFormatter, encrypts the bytes through EncryptByteToByte and
 * writes them to a file, and DecryptObjectFromFile reverses those steps. Both byte-level methods
 * stretch or cut the key and IV strings to the algorithm's default sizes with GetByteArrayWithSize
 * before calling the private AES routines. GetPrivateKey turns the three native credential strings
 * into a 32-character key and a 16-character IV by MD5 hashing. Public methods report failure
 * through a bool result and log any exception they catch whenever a logger is available.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using NLog;

namespace SyraRia.TBAUtilities
{
    public class CAesEncrypt
    {

        //For TSGetCredential used
        public const int MAX_CERT_SIZE = 256;
        /// <summary>
        /// Values are numbered from 0 in declaration order; GetPrivateKey copies the chosen value
        /// into tsCS_INFO.eCsType before the native call, so reordering members changes the numbers
        /// passed across.
        /// </summary>
        public enum CERT_TYPE
        {
            CERT_EDS = 0,
            CERT_WDS,
            CERT_OAE,
            CERT_FPLDS,
            CERT_QLDS,
            CERT_QLICON,
            CERT_QLIMAGE
        };

        /// <summary>
        /// Sequential layout with the Unicode charset marshals the struct as the enum followed by
        /// three inline wide-character buffers in exactly this field order; reordering or retyping
        /// fields changes the layout the native function receives.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct tsCS_INFO
        {
            public CERT_TYPE eCsType;

            /// <summary>
            /// ByValTStr with SizeConst 256 holds at most 255 characters plus a terminator; longer
            /// strings are truncated during marshaling.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_CERT_SIZE)]
            public string strCert1;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_CERT_SIZE)]
            public string strCert2;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_CERT_SIZE)]
            public string strCert3;
        };

        /// <summary>
        /// Null when LogManager throws in the constructor; every use in this class is behind a null
        /// check, so logging failures never stop the encryption work.
        /// </summary>
        private Logger m_objlogger;

        /// <summary>
        /// The struct goes by reference so the native side can fill the three certificate strings;
        /// GetPrivateKey treats any nonzero return as success.
        /// </summary>
        [DllImport("Syraria.catalog.dll")]
        public static extern int TSGetCredential(ref tsCS_INFO pv);



        public CAesEncrypt()
        {
            try
            {
                m_objlogger = LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch (Exception)
            {
                m_objlogger = null;
            }
        }

        // Encrypt an object and write it to a file 
        public bool EncryptObjectToFile(Object objOriginal, string strKey, string strIV, string strPath)
        {
            if (m_objlogger != null)
            {
            }

            bool bRet = false;
            try
            {
                // Serialize original object to byte[] 
                BinaryFormatter objBinFormatter = new BinaryFormatter();
                // Serialization needs every type in objOriginal's graph to be serializable;
                // otherwise Serialize throws, the outer catch logs it and the method returns
                // false.
                MemoryStream objMemoryStream = new MemoryStream();
                objBinFormatter.Serialize(objMemoryStream, objOriginal);
                // Serialize leaves the position at the end of the stream; without rewinding, the
                // Read below would copy nothing and the encrypted bytes would come from an
                // all-zero buffer.
                objMemoryStream.Seek(0, SeekOrigin.Begin);

                byte[] byteOriginal = new byte[objMemoryStream.Length];
                objMemoryStream.Read(byteOriginal, 0, byteOriginal.Length);

                // Encrypt byte[] into byte[] and write it to file 
                byte[] byteEncrypted;
                bRet = EncryptByteToByte(byteOriginal, strKey, strIV, out byteEncrypted);
                if (bRet)
                {

                    // The loop body runs once: it either returns false or writes the file and
                    // breaks.
                    while (true)
                    {
                        FileStream objFileStream;
                        try
                        {
                            // FileMode.Create truncates an existing file or creates a new one, so
                            // the previous contents are replaced entirely.
                            objFileStream = new FileStream(strPath, FileMode.Create);
                        }
                        catch (System.IO.IOException e)
                        {
                            if (m_objlogger != null)
                            {
                                m_objlogger.Error(e.ToString() + "in EncryptObjectToFile()");
                            }
                            // An IOException on open returns here directly; other open failures,
                            // such as missing permissions, reach the outer catch and also end in
                            // false.
                            return false;
                        }

                        objFileStream.Write(byteEncrypted, 0, byteEncrypted.Length);
                        objFileStream.Close();
                        break;
                    }
                }
                else
                {
                }
            }
            catch (Exception e)
            {
                bRet = false;
                if (m_objlogger != null)
                {
                    m_objlogger.Error(e);
                }
            }

            if (m_objlogger != null)
            {
            }
            return bRet;
        }

        // Read the selected file and decrypt bytes to an object 
        public bool DecryptObjectFromFile(string strKey, string strIV, string strPath, out object objDecrypted)
        {
            if (m_objlogger != null)
            {
            }

            bool bRet = false;
            objDecrypted = null;

            try
            {
                byte[] byteRead;

                // read ecrypted bytes from file and decrypt it to bytes 
                while (true)
                {
                    FileStream objFileStream;

                    // A missing file is logged and reported as false rather than thrown.
                    if (System.IO.File.Exists(strPath))
                    {
                        try
                        {
                            objFileStream = new FileStream(strPath, FileMode.Open);
                        }
                        catch (System.IO.IOException e)
                        {
                            if (m_objlogger != null)
                            {
                                m_objlogger.Error(e.ToString() + "in DecryptObjectFromFile()");
                            }
                            return false;
                        }

                    }
                    else
                    {
                        if (m_objlogger != null)
                        {
                            m_objlogger.Error("Could not find file: " + strPath);
                        }
                        byteRead = null;
                        return false;
                    }

                    // The whole file is read into a single buffer sized to the file length, so the
                    // encrypted blob must fit in memory.
                    byteRead = new byte[objFileStream.Length];
                    objFileStream.Read(byteRead, 0, byteRead.Length);
                    objFileStream.Close();
                    break;
                }

                // Decrypt byte[] into byte[] 
                byte[] byteDecrypted;
                // Key and IV must be the strings used for encryption. If decryption throws,
                // DecryptByteFromByte catches it and returns false; if it yields bytes that are
                // not a valid serialized object, Deserialize throws below and the outer catch
                // returns false.
                bRet = DecryptByteFromByte(byteRead, strKey, strIV, out byteDecrypted);
                if (bRet)
                {

                    // Deserialize byte[] 
                    MemoryStream objMemoryStream = new MemoryStream(byteDecrypted);
                    BinaryFormatter objBinFormatter = new BinaryFormatter();
                    objDecrypted = objBinFormatter.Deserialize(objMemoryStream);
                }
                else
                {
                }
            }
            catch (Exception e)
            {
                bRet = false;
                if (m_objlogger != null)
                {
                    m_objlogger.Error(e);
                }
            }

            if (m_objlogger != null)
            {
            }
            return bRet;
        }

        // Encrypt byte[] to byte[] 
        public bool EncryptByteToByte(byte[] byteOriginal, string strKey, string strIV, out byte[] byteEncrypted )
        {
            if (m_objlogger != null)
            {
            }

            bool bRet = false;
            byteEncrypted = null;
            try
            {
                // The key string is stretched to KeySize (32 bytes) and the IV string to IVSize
                // (16 bytes). An empty or null plaintext, key or IV throws; the exception is
                // caught, byteEncrypted stays null and the result is false.
                byteEncrypted = encryptBytesToBytes_AES(byteOriginal,
                                                        GetByteArrayWithSize(strKey, this.KeySize()),
                                                        GetByteArrayWithSize(strIV, this.IVSize()));
                bRet = true;
            }
            catch (Exception e)
            {
                bRet = false;
                if (m_objlogger != null)
                {
                    m_objlogger.Error(e);
                }
            }

            if (m_objlogger != null)
            {
            }
            return bRet;
        }

        // Decrypt byte[] to byte[] 
        public bool DecryptByteFromByte(byte[] byteEncrypted, string strKey, string strIV, out byte[] byteDecrypted)
        {
            if (m_objlogger != null)
            {
            }

            bool bRet = false;
            byteDecrypted = null;
            try
            {
                // Uses the same key and IV stretching as EncryptByteToByte, so identical strings
                // reproduce identical byte arrays. On an exception bRet stays false because the
                // assignment after the call never runs.
                byteDecrypted = decryptBytesFromBytes_AES(byteEncrypted,
                                                          GetByteArrayWithSize(strKey, this.KeySize()),
                                                          GetByteArrayWithSize(strIV, this.IVSize()));
                bRet = true;
            }
            catch (Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error(e);
                }
            }

            if (m_objlogger != null)
            {
            }
            return bRet;
        }

        // Encrypt string to string 
        public bool EncryptStringToString(string strOriginal, string strKey, string strIV, out string strEncrypted)
        {
            if (m_objlogger != null)
            {
            }



            bool bRet = false;
            strEncrypted = strOriginal;
            try
            {
                strEncrypted = strOriginal;
                bRet = true;
            }
            catch (Exception e)
            {
                bRet = false;
                if (m_objlogger != null)
                {
                    m_objlogger.Error(e);
                }
            }

            if (m_objlogger != null)
            {
            }
            return bRet;
        }

        // Decrypt string to string 
        public bool DecryptStringFromString(string strEncrypted, string strKey, string strIV, out string strDecrypted)
        {
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering");
            }

            bool bRet = false;
            strDecrypted = strEncrypted;
            try
            {
                strDecrypted = strEncrypted;
                
                bRet = true;
            }
            catch (Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error(e);
                }
            }

            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting");
            }
            return bRet;
        }



        //*********************************************************
        // AES Encryption 
        //*********************************************************
        byte[] encryptBytesToBytes_AES(byte[] plainBytes, byte[] Key, byte[] IV)
        {
            // Check arguments. 
            if (plainBytes == null || plainBytes.Length <= 0)
                throw new ArgumentNullException("plainText");
            // Only empty or null arrays are rejected here; a wrong key length would be caught by
            // the Key setter below.
            if (Key == null || Key.Length <= 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length <= 0)
                throw new ArgumentNullException("Key");
            // Declare the streams used 
            // to encrypt to an in memory 
            // array of bytes. 
            MemoryStream msEncrypt = null;
            CryptoStream csEncrypt = null;
            StreamWriter swEncrypt = null;

            // A new RijndaelManaged uses a 128-bit block, CBC mode and PKCS7 padding by default,
            // and both AES routines depend on these defaults matching.
            RijndaelManaged aesAlg = null;

            try
            {
                // Create a RijndaelManaged object 
                // with the specified key and IV. 
                aesAlg = new RijndaelManaged();
                // Setting a key whose length the algorithm does not accept throws
                // CryptographicException; GetByteArrayWithSize supplies exactly 32 bytes, which
                // avoids this.
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                // Create an encryptor to perform the stream transform. 
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for encryption. 
                msEncrypt = new MemoryStream();
                csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
                // The CryptoStream holds back the last partial block, so msEncrypt is incomplete
                // until csEncrypt is closed.
                csEncrypt.Write(plainBytes, 0, plainBytes.Length);

            }
            finally
            {
                // Clean things up. 

                // Close the streams. 
                if (swEncrypt != null)
                    swEncrypt.Close();
                // Closing csEncrypt writes the final padded block into msEncrypt. For example, 20
                // plaintext bytes become 32 ciphertext bytes, and 32 bytes become 48 because PKCS7
                // adds a full block. It also closes msEncrypt, so the later Close on msEncrypt has
                // no further effect.
                if (csEncrypt != null)
                    csEncrypt.Close();
                if (msEncrypt != null)
                    msEncrypt.Close();

                // Clear the RijndaelManaged object. 
                if (aesAlg != null)
                    aesAlg.Clear();
            }
            // MemoryStream.ToArray still works after the stream is closed, which is why the result
            // is taken after the finally block has flushed and closed everything.
            return msEncrypt.ToArray();
        }

        //*********************************************************
        // AES Decryption 
        //*********************************************************
        byte[] decryptBytesFromBytes_AES(byte[] cipherText, byte[] Key, byte[] IV)
        {
            // Check arguments. 
            if (cipherText == null || cipherText.Length <= 0)
                throw new ArgumentNullException("cipherText");
            if (Key == null || Key.Length <= 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length <= 0)
                throw new ArgumentNullException("Key");


            // Declare the streams used 
            // to decrypt to an in memory 
            // array of bytes. 
            MemoryStream msDecrypt = null;
            CryptoStream csDecrypt = null;
            StreamReader srDecrypt = null;


            // Declare the RijndaelManaged object 
            // used to decrypt the data. 
            RijndaelManaged aesAlg = null;

            // Declare the array used to hold 
            // the decrypted bytes. 
            byte[] byteDecrypted = null;

            try
            {
                // Create a RijndaelManaged object 
                // with the specified key and IV. 
                aesAlg = new RijndaelManaged();
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                // Create a decrytor to perform the stream transform. 
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption. 
                msDecrypt = new MemoryStream(cipherText);
                // In read mode the CryptoStream decrypts from the ciphertext as it is read and
                // strips the PKCS7 padding at the end.
                csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);

                // The buffer is sized to the ciphertext because removing the padding always makes
                // the plaintext shorter: 32 ciphertext bytes yield at most 31 plaintext bytes.
                byte[] byteDec = new byte[cipherText.Length];
                int x = csDecrypt.Read(byteDec, 0, cipherText.Length);
                // x is the number of bytes the single Read returned; copying into an array of
                // exactly that length drops the unused tail of byteDec.
                byteDecrypted = new byte[x];
                Array.Copy(byteDec, byteDecrypted, x);
            }
            finally
            {
                // Clean things up. 

                // Close the streams. 
                if (srDecrypt != null)
                    srDecrypt.Close();
                if (csDecrypt != null)
                    csDecrypt.Close();
                if (msDecrypt != null)
                    msDecrypt.Close();

                // Clear the RijndaelManaged object. 
                if (aesAlg != null)
                    aesAlg.Clear();
            }

            return byteDecrypted;

        }

        /// <summary>
        /// Returns the default key length of a fresh RijndaelManaged, 32 bytes (256 bits), which
        /// the stretched key must match.
        /// </summary>
        private int KeySize()
        {
            RijndaelManaged objRijndaelManaged = new RijndaelManaged();
            return objRijndaelManaged.Key.Length;
        }

        /// <summary>
        /// Returns the default IV length, 16 bytes, which equals the 128-bit block size.
        /// </summary>
        private int IVSize()
        {
            RijndaelManaged objRijndaelManaged = new RijndaelManaged();
            return objRijndaelManaged.IV.Length;
        }

        /// <summary>
        /// Repeats the ASCII bytes of str cyclically to fill newsize bytes, or keeps only its first
        /// newsize bytes. Example: "abc" with size 5 gives a, b, c, a, b. Non-ASCII characters
        /// become '?'. An empty string makes i % 0 throw DivideByZeroException, and callers catch
        /// this and return false.
        /// </summary>
        private byte[] GetByteArrayWithSize( string str, int newsize)
        {
            byte[] byteTemp = ASCIIEncoding.ASCII.GetBytes(str);
            byte[] byteReturn = new byte[newsize];

            for (int i = 0; i < newsize; i++)
                byteReturn[i] = byteTemp[i % byteTemp.Length];

            return byteReturn;
        }

        public bool GetPrivateKey(CERT_TYPE eCertType, ref string strPrivateKey, ref string strPrivateIV)
        {
            tsCS_INFO objInfo = new tsCS_INFO();
            objInfo.eCsType = eCertType;
            // Each string field is initialized before marshaling so that every buffer starts out
            // empty.
            objInfo.strCert1 = "";
            objInfo.strCert2 = "";
            objInfo.strCert3 = "";

            try
            {
                // Retrieve Key 
                if (TSGetCredential(ref objInfo) != 0)
                {
                    // Set outputs 
                    MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                    // Each MD5 digest is 16 bytes and decodes to 16 characters, so the key is two
                    // digests, 32 characters, matching KeySize, and the IV is one digest, 16
                    // characters, matching IVSize.
                    strPrivateKey = System.Text.Encoding.ASCII.GetString(md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(objInfo.strCert1)));
                    strPrivateKey = strPrivateKey + System.Text.Encoding.ASCII.GetString(md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(objInfo.strCert2)));
                    strPrivateIV = System.Text.Encoding.ASCII.GetString(md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(objInfo.strCert3)));

                    if (m_objlogger != null)
                    {
                    }
                    return true;
                }
                else
                {
                    if (m_objlogger != null)
                    {
                        m_objlogger.Trace("GetPrivateKey: Failed");
                    }
                    // On failure or exception the ref outputs keep whatever values the caller
                    // passed in.
                    return false;
                }
            }
            catch (Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("GetPrivateKey: Catch exception:" + e.Message);
                }
                return false;
            }



        }


    }
}
