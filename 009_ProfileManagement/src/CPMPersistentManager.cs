/*
 * Reads and writes password-protected user profile collections on disk. Save serializes a
 * UserProfileCollection with BinaryFormatter and encrypts it with a Rijndael key derived from a
 * fixed GUID string plus the password. It then wraps the ciphertext in a little-endian header and
 * a trailing CRC32 inside a temp file, which finally takes the target's place. Load checks the
 * four-byte marker and the CRC, then hands files that carry the header to LoadProfileVersion3,
 * which decrypts, deserializes and runs DataBaseUpgrade to lift 3.1 profiles to 3.2. Files without
 * the marker go to LoadProfileVersion2, which decrypts with the GUID alone, reads the older object
 * graph through reflection, checks the stored password and converts its single profile through
 * ProfileUpgrade. Exceptions are logged and reported as UserProfileStatus codes rather than
 * thrown.
 */
using System;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;

namespace ProfileManagement
{
    /// <summary>
    /// Process-wide persistence helper reached through GetInstance. Save always writes the headered
    /// format. Load inspects the file and picks the matching private reader. Both public methods
    /// open their own streams and close them in finally, so no file handle outlives a call.
    /// </summary>
    public class CPMPersistentManager
    {
        #region Members

        /// <summary>
        /// Holds the single instance handed out by GetInstance; stays null until the first call.
        /// </summary>
        private static CPMPersistentManager m_objPMPersistentManager;

        /// <summary>
        /// Used twice in every key derivation: as a text prefix in front of the password, and
        /// parsed as a Guid whose 16 bytes form the salt. Save, LoadProfileVersion3 and
        /// LoadProfileVersion2 must all see the same value, or files written earlier can no longer
        /// be decrypted.
        /// </summary>
        private readonly string m_strencdecguid = "0C373FAB-7C83-4b2d-B18B-B298BD515E50";
        #endregion

        #region dll imports

        /// <summary>
        /// Native entry point taking an Int32 flag. LoadProfileVersion2 passes 1 on entry and 0 in
        /// its finally block, so the flag is raised only while a version-2 file is being read. The
        /// Boolean result is ignored by every caller here.
        /// </summary>
        [DllImport("BioLayer.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, SetLastError = false)]
        internal static extern Boolean SetProfileVersion2State(Int32 loadState);

        #endregion

        /// <summary>
        /// Protected, so outside code goes through GetInstance. Its only work is preparing the log,
        /// so Load and Save can trace from their first line.
        /// </summary>
        protected CPMPersistentManager()
		{
            try
            { 
                // A failure to set up logging is swallowed on purpose: the instance is still
                // created, and later LogLine calls run without a prepared log.
                LogFile.Setup();
            }
            catch (System.Exception)
            {
            }
		}

        /// <summary>
        /// Lazy creation: the first call builds the instance, and later calls return the same
        /// object. No lock is taken around the null check.
        /// </summary>
        public static CPMPersistentManager GetInstance()
        {
            if (m_objPMPersistentManager == null) 
            {
                m_objPMPersistentManager = new CPMPersistentManager();
            }

            return m_objPMPersistentManager;
        }

        /// <summary>
        /// Entry point for reading any supported profile file. On success
        /// objUserProfileCollection_out holds the loaded collection; otherwise it is null, or
        /// whatever the chosen version reader left in it. The return value tells the outcome.
        /// </summary>
        public UserProfileStatus Load(String strPassword, String strfilename, out UserProfileCollection objUserProfileCollection_out)
        {
            // Starts as Error. Every path that assigns nothing keeps this value: a null or empty
            // password, a missing file, an empty file, or an exception before a status is set.
            UserProfileStatus eRet = UserProfileStatus.Error;

            // An out parameter must be set on every path, so it is cleared first; only
            // LoadProfileVersion3 or LoadProfileVersion2 can later fill it.
            objUserProfileCollection_out = null;

            FileStream filestream = null;

            try
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CPMPersistentManager::Load()");

                // Neither format can be decrypted without a password, so an empty one ends the
                // call here with Error and no file access.
                if (strPassword != null && strPassword != "") 
                {
                    // File.Exists returns false for a null or missing path, so a bad file name
                    // also yields Error rather than an exception.
                    if (File.Exists(strfilename)) 
                    {
                        // Opened read-only for header and CRC inspection; the chosen reader opens
                        // the file again on its own.
                        filestream = new FileStream(strfilename, FileMode.Open, FileAccess.Read);

                        // A zero-length file is not tried as either format and ends with Error.
                        if (filestream.Length != 0) 
                        {
                            LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Stream created");

                            // iIndex is the absolute byte offset of the next field. Each loop
                            // below sets Position from it before every ReadByte, so the fields are
                            // read strictly in file order.
                            long iIndex = 0;

                            byte[] head = new byte[4];

                            // Bytes 0 to 3 hold the format marker. ReadByte gives -1 past the end,
                            // which the byte cast turns into 255, so a file shorter than four
                            // bytes cannot match the marker.
                            for (long i=0; i<head.LongLength; i++) 
                            {
                                filestream.Position = iIndex;
                                
                                head[i] = (byte)filestream.ReadByte();

                                iIndex++;
                            }

                            // Assembles a little-endian Int32. Save writes the marker bytes 15,
                            // 15, 8, 0, which give 15 + 15*256 + 8*65536 + 0*16777216 = 15 + 3840
                            // + 524288 = 528143, the value tested below.
                            int head_int = (head[0] << 0) | (head[1] << 8) | (head[2] << 16) | (head[3] << 24);

                            // A matching marker means the file uses the headered layout written by
                            // Save. Any other value sends the file to the older reader, which
                            // treats the whole file as ciphertext.
                            if (head_int == 528143)
                            {
                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Verify Renvinia Keyword Successfully");

                                // Bytes 4 to 11 hold the 8-byte head-size field that Save fills
                                // with 44.
                                byte[] byte_Head_Size = new byte[8];
                                
                                for (long i=0; i<byte_Head_Size.LongLength; i++) 
                                {
                                    filestream.Position = iIndex;
                                    
                                    byte_Head_Size[i] = (byte)filestream.ReadByte();
                                    
                                    iIndex++;
                                }
                                
                                // For what Save writes, the bytes are 44, 0, 0, 0, 0, 0, 0, 0, and
                                // the value comes out as 44, the only head size accepted below.
                                long Head_Size = (byte_Head_Size[0] << 0) | (byte_Head_Size[1] << 8) | (byte_Head_Size[2] << 16) | (byte_Head_Size[3] << 24) | (byte_Head_Size[4] << 0) | (byte_Head_Size[5] << 8) | (byte_Head_Size[6] << 16) | (byte_Head_Size[7] << 24);

                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Head Size = ", Head_Size.ToString());

                                // Bytes 12 to 15 hold the major version copied from the collection
                                // at save time.
                                byte[] byte_MajorVersion = new byte[4];

                                for (long i=0; i<byte_MajorVersion.LongLength; i++) 
                                {
                                    filestream.Position = iIndex;

                                    byte_MajorVersion[i] = (byte)filestream.ReadByte();

                                    iIndex++;
                                }

                                // Each byte is widened to uint before shifting, so the OR stays
                                // unsigned; bytes 3, 0, 0, 0 give 3.
                                uint MajorVersion = ((uint)byte_MajorVersion[0] << 0) | ((uint)byte_MajorVersion[1] << 8) | ((uint)byte_MajorVersion[2] << 16) | ((uint)byte_MajorVersion[3] << 24);

                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "MajorVersion = ", MajorVersion.ToString());

                                // Bytes 16 to 19 hold the minor version, read the same way as the
                                // major version.
                                byte[] byte_MinorVersion = new byte[4];

                                for (long i=0; i<byte_MinorVersion.LongLength; i++) 
                                {
                                    filestream.Position = iIndex;

                                    byte_MinorVersion[i] = (byte)filestream.ReadByte();

                                    iIndex++;
                                }

                                uint MinorVersion = ((uint)byte_MinorVersion[0] << 0) | ((uint)byte_MinorVersion[1] << 8) | ((uint)byte_MinorVersion[2] << 16) | ((uint)byte_MinorVersion[3] << 24);

                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "MinorVersion = ", MinorVersion.ToString());

                                // Jumps to the trailer. The last four bytes hold the CRC32 that
                                // Save appended after everything else.
                                iIndex = filestream.Length - 4;

                                byte[] byte_CRC32 = new byte[4];

                                for (long i=0; i<byte_CRC32.LongLength; i++) 
                                {
                                    filestream.Position = iIndex;

                                    byte_CRC32[i] = (byte)filestream.ReadByte();

                                    iIndex++;
                                }

                                // Stored CRC in little-endian order, matching the byte order Save
                                // wrote.
                                uint CRC32_old = ((uint)byte_CRC32[0] << 0) | ((uint)byte_CRC32[1] << 8) | ((uint)byte_CRC32[2] << 16) | ((uint)byte_CRC32[3] << 24);

                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "CRC32 = ", CRC32_old.ToString());

                                // Buffers every byte except the trailer. This is exactly the range
                                // Save passed to CRC32.GetCRC32 before appending the checksum, so
                                // the two values agree for an intact file.
                                byte[] byte_CRC32_cac = new byte[filestream.Length - 4];

                                // The range starts at offset 0, so the loop counter doubles as the
                                // file position.
                                for (long i=0; i<byte_CRC32_cac.LongLength; i++)
                                {
                                    filestream.Position = i;

                                    byte_CRC32_cac[i] = (byte)filestream.ReadByte();
                                }

                                uint CRC32_cac = CRC32.GetCRC32(byte_CRC32_cac);

                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "CaclCRC32 = ", CRC32_cac.ToString());

                                // Any changed or truncated byte alters the checksum and gives
                                // ImportCRCCheckError. The check runs before the version test, so
                                // a damaged file is never decrypted.
                                if (CRC32_cac != CRC32_old)
                                {
                                    eRet = UserProfileStatus.ImportCRCCheckError;
                                }
                                else if (Head_Size == 44 && MajorVersion >= 3 && MinorVersion >= 1)
                                {
                                    // Reached only with a matching CRC, head size 44, major
                                    // version at least 3 and minor version at least 1. Versions
                                    // 3.1 and 3.2 pass; major 4 with minor 0 fails the minor test
                                    // and gets ImportUnknownProfileVersionError.
                                    LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Try To Load Profile Version3");

                                    // Releases this handle before the helper reopens the same
                                    // file. Setting it to null keeps the finally block from
                                    // closing it a second time.
                                    if (filestream != null)
                                    {
                                        filestream.Close();
                                        filestream = null;
                                    }

                                    // The helper parses the header again from offset 0 and
                                    // decrypts the embedded ciphertext; its status becomes Load's
                                    // result.
                                    eRet = LoadProfileVersion3(strPassword, strfilename, out objUserProfileCollection_out);
                                }
                                else
                                {
                                    LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Unknown Profile Version");

                                    // Marker and CRC are valid but the head size or version is
                                    // outside what the reader accepts, so nothing is decrypted.
                                    eRet = UserProfileStatus.ImportUnknownProfileVersionError;
                                }
                            }
                            else
                            {
                                // No marker: the file is taken to be the older format, which has
                                // no header and no CRC.
                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Verify Renvinia Keyword Failed");

                                // Closed here for the same reason as before the version-3 call:
                                // the version-2 reader opens the file itself.
                                if (filestream != null)
                                {
                                    filestream.Close();
                                    filestream = null;
                                }

                                // The version-2 reader does its own password check after
                                // decrypting, so a wrong password comes back as
                                // ImportPasswordError from there.
                                eRet = LoadProfileVersion2(strPassword, strfilename, out objUserProfileCollection_out);
                            }
                        }
                    }
                }

            }
            catch (System.Exception e)
            {
                // Only the message is kept, for the trace log; the exception does not reach the
                // caller.
                string error = e.Message;

                // After a logged exception the method returns the status held at that moment,
                // usually Error.
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CPMPersistentManager::Load():", error);
            }
            finally
            {
                // Closes the stream on every exit, including exceptions thrown while parsing the
                // header.
                if (filestream != null)
                {
                    filestream.Close();
                    filestream = null;
                }

                // Logs the final status on every path, whether it ended normally or through the
                // catch.
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CPMPersistentManager::Load() With eRet = ", eRet.ToString());
            }

            return eRet;
        }

        /// <summary>
        /// Writes the collection in the headered layout that Load and LoadProfileVersion3 read. It
        /// returns Success only after the finished file has replaced or been moved to the target
        /// name.
        /// </summary>
        public UserProfileStatus Save(UserProfileCollection objUserProfileCollection, String strPassword, String strfilename)
        {
            // Stays Error unless the whole sequence finishes, including the final replace or move.
            UserProfileStatus eRet = UserProfileStatus.Error;

            FileStream filestream = null;

            CryptoStream cs = null;

            try
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CPMPersistentManager::Save()");

                // Both a password and a file name are required; otherwise the method returns Error
                // without touching the disk.
                if (strPassword != null && strPassword != "" && strfilename != null && strfilename != "")
                {
                    // The extension is added when missing, so "profile" is saved as "profile.tsd".
                    // The check is case-sensitive, so a name ending in ".TSD" still gets ".tsd"
                    // appended.
                    if (!strfilename.EndsWith(".tsd"))
                    {
                        strfilename += ".tsd";
                    }

                    // All writing goes to "<name>.tmp", and the target only changes in the last
                    // step. For "profile.tsd" the temp file is "profile.tsd.tmp".
                    string strtmpfilename = strfilename + ".tmp";

                    // FileMode.Create truncates any temp file left behind by an earlier failed
                    // call.
                    filestream = new FileStream(strtmpfilename, FileMode.Create, FileAccess.Write);
                    // RijndaelManaged uses a 128-bit block with CBC mode and PKCS7 padding by
                    // default; with the 16-byte key below this is AES-128.
                    SymmetricAlgorithm sa = new RijndaelManaged();

                    // The secret is the GUID text followed by the user password, and the salt is
                    // the 16-byte form of the same GUID. LoadProfileVersion3 repeats this exactly,
                    // so both sides derive the same key from the same password.
                    PasswordDeriveBytes pdb = new PasswordDeriveBytes(m_strencdecguid + strPassword, new Guid(m_strencdecguid).ToByteArray());

                    // The first 16 derived bytes become the key, and the next 16 from the same
                    // generator become the IV. Reversing the two calls would give a different
                    // pair, so the order must match the loader.
                    byte[] key = pdb.GetBytes(16);
                    byte[] IV = pdb.GetBytes(16);

                    ICryptoTransform ct = sa.CreateEncryptor(key, IV);
                    // Serialized bytes pass through the encryptor into the temp file, so only
                    // ciphertext reaches the disk.
                    cs = new CryptoStream(filestream, ct, CryptoStreamMode.Write);

                    BinaryFormatter bf = new BinaryFormatter();

                    // The entire object graph of the collection is written in one call; every type
                    // in it must be serializable or this throws and Save returns Error.
                    bf.Serialize(cs, objUserProfileCollection);

                    // Closing the CryptoStream writes the final padded block and by default also
                    // closes the FileStream underneath. It must happen before the file is read
                    // back, or the captured ciphertext would lack its last block.
                    if (cs != null)
                    {
                        cs.Close();
                        cs = null;
                    }

                    if (filestream != null)
                    {
                        filestream.Close();
                        filestream = null;
                    }

                    // Reopens the temp file to pull the finished ciphertext into memory; it
                    // becomes the metadata section of the final layout.
                    filestream = new FileStream(strtmpfilename, FileMode.Open, FileAccess.Read);

                    long iIndex = 0;

                    // The whole ciphertext is held in memory, and its length is written below as
                    // the 8-byte metadata size.
                    byte[] byte_Metadata = new byte[filestream.Length];

                    for (long i=0; i<filestream.Length; i++)
                    {
                        filestream.Position = iIndex;

                        byte_Metadata[i] = (byte)filestream.ReadByte();

                        iIndex++;
                    }

                    // The read handle must be closed before the same file is opened again with
                    // Truncate.
                    if (filestream != null)
                    {
                        filestream.Close();
                        filestream = null;
                    }

                    // Truncate empties the temp file while keeping its name, so the final layout
                    // is written from offset 0 into the same file.
                    filestream = new FileStream(strtmpfilename, FileMode.Truncate, FileAccess.ReadWrite);

                    iIndex = 0;

                    // Marker bytes at offsets 0 to 3; Load assembles them little-endian into
                    // 528143 and uses that to pick the headered reader.
                    byte[] byte_key = new byte[] {15, 15, 8, 0};

                    for (long i=0; i<byte_key.LongLength; i++)
                    {
                        filestream.Position = iIndex;

                        filestream.WriteByte(byte_key[i]);

                        iIndex++;
                    }

                    // Head-size field at offsets 4 to 11, written as eight little-endian bytes.
                    byte[] byte_head_size = new byte[8];

                    // Load and LoadProfileVersion3 compare the decoded field against 44; changing
                    // this value here would make new files fail the version check.
                    long i64_head_size = 44;

                    byte_head_size[0] = (byte)(i64_head_size >> 0);
                    byte_head_size[1] = (byte)(i64_head_size >> 8);
                    byte_head_size[2] = (byte)(i64_head_size >> 16);
                    byte_head_size[3] = (byte)(i64_head_size >> 24);
                    byte_head_size[4] = (byte)(i64_head_size >> 32);
                    byte_head_size[5] = (byte)(i64_head_size >> 40);
                    byte_head_size[6] = (byte)(i64_head_size >> 48);
                    byte_head_size[7] = (byte)(i64_head_size >> 56);

                    for (long i=0; i<byte_head_size.LongLength; i++)
                    {
                        filestream.Position = iIndex;

                        filestream.WriteByte(byte_head_size[i]);

                        iIndex ++;
                    }

                    // This buffer is reused for seven 4-byte fields written in a fixed order:
                    // MajorVersion, MinorVersion, RuntimeType, BioSDKID, Interanl, CustomID,
                    // ProductCode. They land at offsets 12, 16, 20, 24, 28, 32 and 36, the order
                    // in which LoadProfileVersion3 reads them back.
                    byte[] byte_Version = new byte[4];

                    // Each byte takes the next 8 bits, low byte first; a MajorVersion of 3 is
                    // written as 3, 0, 0, 0.
                    byte_Version[0] = (byte)(objUserProfileCollection.MajorVersion >> 0);
                    byte_Version[1] = (byte)(objUserProfileCollection.MajorVersion >> 8);
                    byte_Version[2] = (byte)(objUserProfileCollection.MajorVersion >> 16);
                    byte_Version[3] = (byte)(objUserProfileCollection.MajorVersion >> 24);

                    for (long i=0; i<byte_Version.LongLength; i++)
                    {
                        filestream.Position = iIndex;

                        filestream.WriteByte(byte_Version[i]);

                        iIndex++;
                    }

                    // MinorVersion at offsets 16 to 19; a value of 2 is written as 2, 0, 0, 0.
                    // Load needs at least 1 here to accept the file.
                    byte_Version[0] = (byte)(objUserProfileCollection.MinorVersion >> 0);
                    byte_Version[1] = (byte)(objUserProfileCollection.MinorVersion >> 8);
                    byte_Version[2] = (byte)(objUserProfileCollection.MinorVersion >> 16);
                    byte_Version[3] = (byte)(objUserProfileCollection.MinorVersion >> 24);

                    for (long i=0; i<byte_Version.LongLength; i++)
                    {
                        filestream.Position = iIndex;

                        filestream.WriteByte(byte_Version[i]);

                        iIndex++;
                    }

                    // RuntimeType at offsets 20 to 23. It is stored in the header beside the
                    // encrypted copy inside the serialized collection.
                    byte_Version[0] = (byte)(objUserProfileCollection.RuntimeType >> 0);
                    byte_Version[1] = (byte)(objUserProfileCollection.RuntimeType >> 8);
                    byte_Version[2] = (byte)(objUserProfileCollection.RuntimeType >> 16);
                    byte_Version[3] = (byte)(objUserProfileCollection.RuntimeType >> 24);

                    for (long i=0; i<byte_Version.LongLength; i++)
                    {
                        filestream.Position = iIndex;

                        filestream.WriteByte(byte_Version[i]);

                        iIndex++;
                    }

                    // BioSDKID at offsets 24 to 27, same byte order as the fields before it.
                    byte_Version[0] = (byte)(objUserProfileCollection.BioSDKID >> 0);
                    byte_Version[1] = (byte)(objUserProfileCollection.BioSDKID >> 8);
                    byte_Version[2] = (byte)(objUserProfileCollection.BioSDKID >> 16);
                    byte_Version[3] = (byte)(objUserProfileCollection.BioSDKID >> 24);

                    for (long i=0; i<byte_Version.LongLength; i++)
                    {
                        filestream.Position = iIndex;

                        filestream.WriteByte(byte_Version[i]);

                        iIndex++;
                    }

                    // Interanl at offsets 28 to 31.
                    byte_Version[0] = (byte)(objUserProfileCollection.Interanl >> 0);
                    byte_Version[1] = (byte)(objUserProfileCollection.Interanl >> 8);
                    byte_Version[2] = (byte)(objUserProfileCollection.Interanl >> 16);
                    byte_Version[3] = (byte)(objUserProfileCollection.Interanl >> 24);

                    for (long i=0; i<byte_Version.LongLength; i++)
                    {
                        filestream.Position = iIndex;

                        filestream.WriteByte(byte_Version[i]);

                        iIndex++;
                    }

                    // CustomID at offsets 32 to 35.
                    byte_Version[0] = (byte)(objUserProfileCollection.CustomID >> 0);
                    byte_Version[1] = (byte)(objUserProfileCollection.CustomID >> 8);
                    byte_Version[2] = (byte)(objUserProfileCollection.CustomID >> 16);
                    byte_Version[3] = (byte)(objUserProfileCollection.CustomID >> 24);

                    for (long i=0; i<byte_Version.LongLength; i++)
                    {
                        filestream.Position = iIndex;

                        filestream.WriteByte(byte_Version[i]);

                        iIndex++;
                    }

                    // ProductCode at offsets 36 to 39, the last 4-byte field before the metadata
                    // size.
                    byte_Version[0] = (byte)(objUserProfileCollection.ProductCode >> 0);
                    byte_Version[1] = (byte)(objUserProfileCollection.ProductCode >> 8);
                    byte_Version[2] = (byte)(objUserProfileCollection.ProductCode >> 16);
                    byte_Version[3] = (byte)(objUserProfileCollection.ProductCode >> 24);

                    for (long i=0; i<byte_Version.LongLength; i++)
                    {
                        filestream.Position = iIndex;

                        filestream.WriteByte(byte_Version[i]);

                        iIndex++;
                    }

                    // Metadata size goes at offsets 40 to 47 as eight little-endian bytes, and the
                    // ciphertext itself starts at offset 48.
                    byte[] byte_MetaData_Size = new byte[8];

                    // A 1,024-byte ciphertext is written as 0, 4, 0, 0, 0, 0, 0, 0, because 1024 =
                    // 4*256.
                    long i64_MetaData_Size = byte_Metadata.LongLength;

                    byte_MetaData_Size[0] = (byte)(i64_MetaData_Size >> 0);
                    byte_MetaData_Size[1] = (byte)(i64_MetaData_Size >> 8);
                    byte_MetaData_Size[2] = (byte)(i64_MetaData_Size >> 16);
                    byte_MetaData_Size[3] = (byte)(i64_MetaData_Size >> 24);
                    byte_MetaData_Size[4] = (byte)(i64_MetaData_Size >> 32);
                    byte_MetaData_Size[5] = (byte)(i64_MetaData_Size >> 40);
                    byte_MetaData_Size[6] = (byte)(i64_MetaData_Size >> 48);
                    byte_MetaData_Size[7] = (byte)(i64_MetaData_Size >> 56);

                    for (long i=0; i<byte_MetaData_Size.LongLength; i++)
                    {
                        filestream.Position = iIndex;
                        
                        filestream.WriteByte(byte_MetaData_Size[i]);
                        
                        iIndex++;
                    }

                    // Copies the ciphertext unchanged behind the header; LoadProfileVersion3 reads
                    // exactly the size given above from offset 48.
                    for (long i=0; i<byte_Metadata.LongLength; i++) 
                    {
                        filestream.Position = iIndex;

                        filestream.WriteByte(byte_Metadata[i]);
                        
                        iIndex++;
                    }

                    // iIndex now equals everything written so far: 48 header bytes plus the
                    // ciphertext. For 1,024 bytes of ciphertext that is 1,072 bytes, which are
                    // read back for the checksum.
                    byte_Metadata = new byte[iIndex];

                    for (long i=0; i<byte_Metadata.LongLength; i++) 
                    {
                        // The handle was opened ReadWrite, so the bytes just written can be read
                        // back without reopening the file.
                        filestream.Position = i;

                        byte_Metadata[i] = (byte)filestream.ReadByte();
                    }

                    // The checksum covers the header and the ciphertext but not itself. Load
                    // recomputes it over every byte except the last four and compares.
                    uint key_CRC32 = CRC32.GetCRC32(byte_Metadata);

                    byte[] byte_Key = new byte[4];

                    byte_Key[0] = (byte)(key_CRC32 >> 0);
                    byte_Key[1] = (byte)(key_CRC32 >> 8);
                    byte_Key[2] = (byte)(key_CRC32 >> 16);
                    byte_Key[3] = (byte)(key_CRC32 >> 24);

                    // The CRC goes little-endian at the current end; in the 1,024-byte example it
                    // occupies offsets 1,072 to 1,075, for a 1,076-byte file.
                    for (long i=0; i<byte_Key.LongLength; i++) 
                    {
                        filestream.Position = iIndex;

                        filestream.WriteByte(byte_Key[i]);

                        iIndex ++;
                    }

                    // The temp file must be closed before it can be moved or swapped into place.
                    if (filestream != null)
                    {
                        filestream.Close();
                        filestream = null;
                    }

                    // File.Replace swaps the finished temp file into an existing target, and the
                    // null backup name means no backup copy is kept. When no target exists, the
                    // temp file is simply renamed. Either way the temp name is gone afterwards.
                    if (File.Exists(strfilename))
                    {
                        File.Replace(strtmpfilename, strfilename, null);
                    }
                    else
                    {
                        File.Move(strtmpfilename, strfilename);
                    }

                    // Set only after the target name holds the new content; an exception in any
                    // earlier step leaves Error.
                    eRet = UserProfileStatus.Success;
                }
            }
            catch (System.Exception e)
            {
                // Any failure, such as an unwritable folder, a non-serializable member or a failed
                // replace, ends here with eRet still Error.
                string error = e.Message;

                // The exception is only logged; callers learn of the failure from the Error
                // status.
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CPMPersistentManager::Save():", error);
            }
            finally
            {
                // Closes any stream still open after an exception; on the normal path both were
                // already closed and set to null.
                if (cs != null)
                {
                    cs.Close();
                    cs = null;
                }

                if (filestream != null)
                {
                    filestream.Close();
                    filestream = null;
                }

                // Logs the outcome on every path, including the exception path.
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CPMPersistentManager::Save() With eRet = ", eRet.ToString());
            }

            return eRet;
        }

        /// <summary>
        /// Reads a headered file. It walks the header field by field, decrypts the ciphertext with
        /// the password-based key and deserializes a UserProfileCollection. The result then goes
        /// through DataBaseUpgrade, and the upgraded copy is returned when one was produced.
        /// </summary>
        private UserProfileStatus LoadProfileVersion3(String strPassword, String strfilename, out UserProfileCollection objUserProfileCollection_out)
        {
            // Stays Error for a missing password, a missing or empty file, a wrong marker, or an
            // exception outside deserialization.
            UserProfileStatus eRet = UserProfileStatus.Error;

            objUserProfileCollection_out = null;

            FileStream filestream = null;

            CryptoStream cs = null;

            MemoryStream memorystream = null;

            try
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CPMPersistentManager::LoadProfileVersion3()");

                // The same guards as in Load are repeated, so this method does not rely on its
                // caller having checked them.
                if (strPassword != null && strPassword != "")
                {
                    if (File.Exists(strfilename))
                    {
                        // Opened again read-only; Load closed its own handle before calling in.
                        filestream = new FileStream(strfilename, FileMode.Open, FileAccess.Read);

                        if (filestream.Length != 0)
                        {
                            LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Stream created");

                            long iIndex = 0;

                            // Bytes 0 to 3 are read again so the offsets that follow are counted
                            // from the start.
                            byte[] byte_Key = new byte[4];

                            for (long i=0; i<byte_Key.LongLength; i++)
                            {
                                filestream.Position = iIndex;

                                byte_Key[i] = (byte)filestream.ReadByte();

                                iIndex++;
                            }

                            int iKey = (byte_Key[0] << 0) | (byte_Key[1] << 8) | (byte_Key[2] << 16) | (byte_Key[3] << 24);

                            // The same marker test as in Load; a mismatch here leaves Error and
                            // skips decryption.
                            if (iKey == 528143)
                            {
                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Verify Renvinia Keyword Successfully");

                                // Head size at offsets 4 to 11; it is logged only, since Load
                                // already checked it.
                                byte[] byte_Head_Size = new byte[8];

                                for (long i=0; i<byte_Head_Size.LongLength; i++) 
                                {
                                    filestream.Position = iIndex;

                                    byte_Head_Size[i] = (byte)filestream.ReadByte();

                                    iIndex++;
                                }

                                // For a file from Save this gives 44, the same value Load tested.
                                long Head_Size = (byte_Head_Size[0] << 0) | (byte_Head_Size[1] << 8) | (byte_Head_Size[2] << 16) | (byte_Head_Size[3] << 24) | (byte_Head_Size[4] << 0) | (byte_Head_Size[5] << 8) | (byte_Head_Size[6] << 16) | (byte_Head_Size[7] << 24);

                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Head Size = ", Head_Size.ToString());

                                // Major version at offsets 12 to 15, logged for tracing.
                                byte[] byte_MajorVersion = new byte[4];

                                for (long i=0; i<byte_MajorVersion.LongLength; i++) 
                                {
                                    filestream.Position = iIndex;

                                    byte_MajorVersion[i] = (byte)filestream.ReadByte();

                                    iIndex++;
                                }

                                uint MajorVersion = ((uint)byte_MajorVersion[0] << 0) | ((uint)byte_MajorVersion[1] << 8) | ((uint)byte_MajorVersion[2] << 16) | ((uint)byte_MajorVersion[3] << 24);

                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "MajorVersion = ", MajorVersion.ToString());

                                // Minor version at offsets 16 to 19, logged for tracing.
                                byte[] byte_MinorVersion = new byte[4];

                                for (long i=0; i<byte_MinorVersion.LongLength; i++) 
                                {
                                    filestream.Position = iIndex;

                                    byte_MinorVersion[i] = (byte)filestream.ReadByte();

                                    iIndex++;
                                }

                                uint MinorVersion = ((uint)byte_MinorVersion[0] << 0) | ((uint)byte_MinorVersion[1] << 8) | ((uint)byte_MinorVersion[2] << 16) | ((uint)byte_MinorVersion[3] << 24);

                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "MinorVersion = ", MinorVersion.ToString());

                                // The five collection fields at offsets 20 to 39 are read to
                                // advance iIndex and are logged. The returned collection takes its
                                // own values from the deserialized graph.
                                byte[] byte_RuntimeType = new byte[4];

                                for (long i=0; i<byte_RuntimeType.LongLength; i++) 
                                {
                                    filestream.Position = iIndex;

                                    byte_RuntimeType[i] = (byte)filestream.ReadByte();

                                    iIndex++;
                                }

                                int RuntimeType = (byte_RuntimeType[0] << 0) | (byte_RuntimeType[1] << 8) | (byte_RuntimeType[2] << 16) | (byte_RuntimeType[3] << 24);

                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "RuntimeType = ", RuntimeType.ToString());

                                byte[] byte_BioSDKID = new byte[4];

                                for (long i=0; i<byte_BioSDKID.LongLength; i++) 
                                {
                                    filestream.Position = iIndex;

                                    byte_BioSDKID[i] = (byte)filestream.ReadByte();

                                    iIndex++;
                                }

                                int BioSDKID = (byte_BioSDKID[0] << 0) | (byte_BioSDKID[1] << 8) | (byte_BioSDKID[2] << 16) | (byte_BioSDKID[3] << 24);

                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "BioSDKID = ", BioSDKID.ToString());

                                byte[] byte_Interanl = new byte[4];

                                for (long i=0; i<byte_Interanl.LongLength; i++) 
                                {
                                    filestream.Position = iIndex;

                                    byte_Interanl[i] = (byte)filestream.ReadByte();

                                    iIndex++;
                                }

                                uint Interanl = ((uint)byte_Interanl[0] << 0) | ((uint)byte_Interanl[1] << 8) | ((uint)byte_Interanl[2] << 16) | ((uint)byte_Interanl[3] << 24);

                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Interanl = ", Interanl.ToString());

                                byte[] byte_CustomID = new byte[4];

                                for (long i=0; i<byte_CustomID.LongLength; i++) 
                                {
                                    filestream.Position = iIndex;

                                    byte_CustomID[i] = (byte)filestream.ReadByte();

                                    iIndex++;
                                }

                                int CustomID = (byte_CustomID[0] << 0) | (byte_CustomID[1] << 8) | (byte_CustomID[2] << 16) | (byte_CustomID[3] << 24);

                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "CustomID = ", CustomID.ToString());

                                byte[] byte_ProductCode = new byte[4];

                                for (long i=0; i<byte_ProductCode.LongLength; i++) 
                                {
                                    filestream.Position = iIndex;

                                    byte_ProductCode[i] = (byte)filestream.ReadByte();

                                    iIndex++;
                                }

                                int ProductCode = (byte_ProductCode[0] << 0) | (byte_ProductCode[1] << 8) | (byte_ProductCode[2] << 16) | (byte_ProductCode[3] << 24);

                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "ProductCode = ", ProductCode.ToString());

                                // Metadata size at offsets 40 to 47, giving how many ciphertext
                                // bytes follow the header.
                                byte[] byte_MetaData_Size = new byte[8];

                                for (long i=0; i<byte_MetaData_Size.LongLength; i++) 
                                {
                                    filestream.Position = iIndex;

                                    byte_MetaData_Size[i] = (byte)filestream.ReadByte();

                                    iIndex++;
                                }

                                // The bytes 0, 4, 0, 0, 0, 0, 0, 0 give 1024.
                                long MetaData_Size = (byte_MetaData_Size[0] << 0) | (byte_MetaData_Size[1] << 8) | (byte_MetaData_Size[2] << 16) | (byte_MetaData_Size[3] << 24) | (byte_MetaData_Size[4] << 0) | (byte_MetaData_Size[5] << 8) | (byte_MetaData_Size[6] << 16) | (byte_MetaData_Size[7] << 24);

                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "MetaData Size = ", MetaData_Size.ToString());

                                // The buffer is sized from the header field, so a header that
                                // disagrees with the real ciphertext length leads to decryption or
                                // deserialization errors.
                                byte[] byte_Metadata = new byte[MetaData_Size];

                                // Ciphertext starts at offset 48, right after the size field, and
                                // ends before the four CRC bytes.
                                for (long i=0; i<byte_Metadata.LongLength; i++) 
                                {
                                    filestream.Position = iIndex;

                                    byte_Metadata[i] = (byte)filestream.ReadByte();

                                    iIndex++;
                                }

                                // Wrapping the buffer in a MemoryStream lets the CryptoStream
                                // decrypt from memory, stopping at the metadata boundary instead
                                // of running into the trailing CRC.
                                memorystream = new MemoryStream(byte_Metadata);
                                memorystream.Position = 0;

                                SymmetricAlgorithm sa = new RijndaelManaged();

                                // The same secret and salt as in Save; the given password must
                                // match the one used at save time for the key and IV to match.
                                PasswordDeriveBytes pdb = new PasswordDeriveBytes(m_strencdecguid + strPassword, new Guid(m_strencdecguid).ToByteArray());

                                byte[] key = pdb.GetBytes(16);
                                // Second 16 bytes from the same generator, matching the
                                // key-then-IV order in Save.
                                byte[] IV = pdb.GetBytes(16);

                                // A decryptor built with the same key and IV as Save's encryptor
                                // turns the metadata back into the serialized graph.
                                ICryptoTransform ct = sa.CreateDecryptor(key, IV);
                                cs = new CryptoStream(memorystream, ct, CryptoStreamMode.Read);

                                BinaryFormatter bf = new BinaryFormatter();
                                // BinaryFormatter consults this binder to map the type names
                                // stored in the stream to the types used during deserialization.
                                bf.Binder = new SyraRia.TBAUtilities.CProfileTypesBinder();

                                UserProfileCollection objProfCollection = null;

                                // Kept separate from the outer try so that a decrypt or
                                // deserialize failure gets its own status instead of plain Error.
                                try
                                {
                                    // With a wrong password the derived key differs, so padding
                                    // removal or deserialization throws and lands in the catch
                                    // below.
                                    objProfCollection = (UserProfileCollection)bf.Deserialize(cs);
                                }
                                catch (System.Exception e)
                                {
                                    string error = e.Message;

                                    LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in Deserialize:", error);

                                    objProfCollection = null;

                                    cs = null;

                                    // Every decrypt or deserialize failure is reported as
                                    // ImportPasswordError, whether the password was wrong or the
                                    // ciphertext was unreadable. objProfCollection stays null, so
                                    // the block below is skipped.
                                    eRet = UserProfileStatus.ImportPasswordError;
                                }

                                if (objProfCollection != null)
                                {
                                    // DataBaseUpgrade returns true only when it built a new
                                    // collection from 3.1 profiles; in that case the out parameter
                                    // already holds that new collection.
                                    if (DataBaseUpgrade(objProfCollection, out objUserProfileCollection_out))
                                    {
                                        LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Upgrade successfully");
                                    }
                                    else
                                    {
                                        LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Don't Need Upgrade");

                                        // No upgrade means the deserialized collection is returned
                                        // as it is.
                                        objUserProfileCollection_out = objProfCollection;
                                    }

                                    // Success follows any deserialization that produced a
                                    // collection, upgraded or not.
                                    eRet = UserProfileStatus.Success;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Failures in header parsing or stream setup are logged; eRet keeps the value it
                // had.
                string error = e.Message;

                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CPMPersistentManager::LoadProfileVersion3():", error);
            }
            finally
            {
                // Closed in order: the CryptoStream first, then the MemoryStream it reads from,
                // then the file.
                if (cs != null)
                {
                    cs.Close();
                    cs = null;
                }

                if (memorystream != null)
                {
                    memorystream.Close();
                    memorystream = null;
                }

                if (filestream != null)
                {
                    filestream.Close();
                    filestream = null;
                }

                // The exit trace records the final status on every path.
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CPMPersistentManager::LoadProfileVersion3() With eRet = ", eRet.ToString());
            }

            return eRet;
        }

        /// <summary>
        /// Upgrades profiles stored as 3.1 to 3.2 and collects them in a new collection. It returns
        /// true only when that new collection should replace the loaded one. The profile objects
        /// are changed in place, so the input collection's items change too.
        /// </summary>
        private bool DataBaseUpgrade(UserProfileCollection preUserCollection, out UserProfileCollection upgradeUserCollection)
        {
            // False by default, meaning the caller should keep the collection it passed in.
            bool bRet = false;

            // Null unless upgrading starts; the caller ignores this value when the method returns
            // false.
            upgradeUserCollection = null;

            try
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CPMPersistentManager::DataBaseUpgrade()");

                // A null collection or one with no profiles returns false at once, and the caller
                // keeps the original.
                if (preUserCollection != null && preUserCollection.UserProfiles.Count > 0)
                {
                    LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Start to Get All Users");

                    // New container for upgraded profiles; the collection-wide settings are copied
                    // into it only after the loop.
                    upgradeUserCollection = new UserProfileCollection();

                    // Each element is cast to UserProfileVersion3; an element of another type
                    // throws InvalidCastException, and the catch returns bRet as it stood.
                    foreach (UserProfileVersion3 profilev3 in preUserCollection.UserProfiles)
                    {
                        // A 3.1 profile is bumped to 3.2. The same object stays in
                        // preUserCollection, so the original collection also sees 3.2 even if the
                        // method later returns false.
                        if (profilev3.MajorVersion == (uint)3 && profilev3.MinorVersion == (uint)1)
                        {
                            LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "DataBase is version 3.1");

                            profilev3.MajorVersion = (uint)3;
                            profilev3.MinorVersion = (uint)2;

                            // Website data is rebuilt only for users with at least one website;
                            // others keep their website data unchanged.
                            if (profilev3.WDSUser != null && profilev3.WDSUser.WebsitesCount > 0)
                            {
                                profilev3.WDSUser.MajorVersion = (uint)3;
                                profilev3.WDSUser.MinorVersion = (uint)2;

                                ArrayList objWebsites = null;
                                ArrayList objProfiles = null;

                                WDSWebsiteVersion3 objWebsite = null;
                                WDSProfileVersion3 objProfile = null;

                                // A return value of 1 means the list was filled; any other value
                                // skips the website rebuild for this user.
                                if (profilev3.WDSUser.GetAllWebsites(out objWebsites) == 1)
                                {
                                    foreach (WDSWebsiteVersion3 objwebv3 in objWebsites)
                                    {
                                        // A fresh website object that copies Domain and SOAccount;
                                        // its profiles are rebuilt below so each carries the new
                                        // OTPBound field.
                                        objWebsite = new WDSWebsiteVersion3();

                                        objWebsite.Domain = objwebv3.Domain;
                                        objWebsite.SOAccount = objwebv3.SOAccount;

                                        if (objwebv3.GetAllProfiles(out objProfiles) == 1)
                                        {
                                            foreach (WDSProfileVersion3 objprofv3 in objProfiles)
                                            {
                                                // Copies Account, Password, FormId and FullAddr from
                                                // the stored profile into a new one.
                                                objProfile = new WDSProfileVersion3();

                                                objProfile.Account = objprofv3.Account;
                                                objProfile.Password = objprofv3.Password;
                                                objProfile.FormId = objprofv3.FormId;
                                                objProfile.FullAddr = objprofv3.FullAddr;
                                                // OTPBound is set to uint.MaxValue (4294967295) for
                                                // every migrated profile, the same value
                                                // ProfileUpgrade uses when converting version-2
                                                // profiles.
                                                objProfile.OTPBound = uint.MaxValue;

                                                objWebsite.AddProfile(objProfile);
                                            }
                                        }
                                        
                                        // The old website is removed by domain, and the rebuilt
                                        // one is added only if that removal returned 1. If the
                                        // removal fails, the user keeps the old website and the
                                        // rebuilt copy is dropped.
                                        if (profilev3.WDSUser.DeleteWebsite(objwebv3.Domain) == 1)
                                        {
                                            profilev3.WDSUser.AddWebsite(objWebsite);
                                        }
                                    }
                                }
                            }

                            // Set after the first 3.1 profile, so one such profile is enough for
                            // an upgraded collection unless a 3.2 profile turns up later.
                            bRet = true;

                            // Only 3.1 profiles are added; profiles of any other version are not
                            // carried into the new collection.
                            upgradeUserCollection.UserProfiles.Add(profilev3);
                        }
                        else if (profilev3.MajorVersion == (uint)3 && profilev3.MinorVersion == (uint)2)
                        {
                            // A 3.2 profile means the data is already current: the loop stops and
                            // false is returned. For the profiles [3.1, 3.2] the first is bumped
                            // in place, the loop breaks at the second, and Load keeps the original
                            // collection.
                            LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "DataBase is version 3.2");

                            bRet = false;

                            break;
                        }
                    }

                    // Collection-wide settings are copied only when an upgrade happened.
                    // MajorVersion and MinorVersion of the collection are not copied and keep the
                    // values the constructor gave them.
                    if (bRet == true)
                    {
                        LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Upgrade User Independent Setting too");

                        upgradeUserCollection.RuntimeType = preUserCollection.RuntimeType;
                        upgradeUserCollection.BioSDKID = preUserCollection.BioSDKID;
                        upgradeUserCollection.Interanl = preUserCollection.Interanl;
                        upgradeUserCollection.CustomID = preUserCollection.CustomID;
                        upgradeUserCollection.ProductCode = preUserCollection.ProductCode;
                        // The stored collection password moves over with the other settings.
                        upgradeUserCollection.Password = preUserCollection.Password;
                    }
                }   
            }
            catch (System.Exception e)
            {
                // An exception leaves bRet and upgradeUserCollection as they were when it
                // happened; the caller decides from bRet alone.
                string error = e.Message;

                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CPMPersistentManager::DataBaseUpgrade(): ", error);
            }
            finally
            {
                // Logs whether the upgraded collection will be used.
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CPMPersistentManager::DataBaseUpgrade() With bRet = ", bRet.ToString());
            }

            return bRet;
        }
        
        /// <summary>
        /// Reads a file in the headerless format. The stream is decrypted with a key from the GUID
        /// alone and deserialized into types looked up by reflection from separately loaded
        /// assemblies. The password stored in that graph is checked, and the first profile is
        /// copied field by field into UserProfileVersion2 objects. ProfileUpgrade then turns those
        /// into a version-3 profile.
        /// </summary>
        private UserProfileStatus LoadProfileVersion2 (String strPassword, String strfilename, out UserProfileCollection objUserProfileCollection_out)
        {
            // Stays Error unless the final conversion succeeds; early exits return other codes
            // directly.
            UserProfileStatus eRet = UserProfileStatus.Error;

            objUserProfileCollection_out = null;

            FileStream filestream = null;
            
            CryptoStream cs = null;

            try
            {
                LogFile.LogLine (LogFile.LogLevel.LogLevel_Trace, "Entering CPMPersistentManager::LoadProfileVersion2()");    
         
                // The native flag is raised before any work. Every exit, including the early
                // returns below, passes through finally, which resets it to 0.
                SetProfileVersion2State(1);

                // Gates each later stage: once a stage leaves it false, all remaining stages are
                // skipped and the result stays Error.
                bool bRet = false;
                
                if (strPassword != null && strPassword != "")
                {
                    if (File.Exists(strfilename))
                    {
                        // The whole file is ciphertext here; there is no header to skip.
                        filestream = new FileStream(strfilename, FileMode.Open, FileAccess.Read);
                    
                        if (filestream.Length != 0)
                        {
                            LogFile.LogLine (LogFile.LogLevel.LogLevel_Trace,"Stream created");    
                        
                            // A 128-bit Rijndael block in CBC mode, matching the other readers,
                            // but with a different key source.
                            SymmetricAlgorithm sa = new RijndaelManaged();
                            // Only the GUID text is the secret here, with no user password mixed
                            // in, so any caller can decrypt the file. The password is checked
                            // afterwards against the value stored in the deserialized collection.
                            PasswordDeriveBytes pdb = new PasswordDeriveBytes(m_strencdecguid, new Guid(m_strencdecguid).ToByteArray());
                            byte[] key = pdb.GetBytes(16);
                            byte[] IV = pdb.GetBytes(16);

                            ICryptoTransform ct = sa.CreateDecryptor(key, IV);
                            // The CryptoStream reads straight from the file, so decryption and
                            // deserialization happen in one pass.
                            cs = new CryptoStream(filestream, ct, CryptoStreamMode.Read);

                            BinaryFormatter bf= new BinaryFormatter();
                            // The same binder as the version-3 reader, used to map stored type
                            // names during deserialization.
                            bf.Binder = new SyraRia.TBAUtilities.CProfileTypesBinder();

                            Assembly objProfileManagementAssembly = null;
                            Assembly objEDSAssembly = null;
                            Assembly objOAEAssembly = null;
                            Assembly objWDSAssembly = null;
                            Assembly objIconsAssembly = null;

                            // The assemblies are loaded by file name alone. If a file is missing,
                            // LoadFrom throws, and the outer catch returns Error rather than
                            // ImportMissReferencedDLLError.
                            objProfileManagementAssembly = Assembly.LoadFrom("SyraRia.ProfileManagement.dll"); 
                            objEDSAssembly = Assembly.LoadFrom("SyraRia.EDS.dll");
                            objOAEAssembly = Assembly.LoadFrom("SyraRia.OAE.dll");
                            objWDSAssembly = Assembly.LoadFrom("SyraRia.WDS.dll"); 
                            objIconsAssembly = Assembly.LoadFrom("SyraRia.Icons.dll"); 

                            // Any null or empty result from the five loads ends the call with
                            // ImportMissReferencedDLLError; the finally still resets the native
                            // flag and closes the streams.
                            if (objProfileManagementAssembly      == null || objProfileManagementAssembly.FullName     == null || objProfileManagementAssembly.FullName == "" ||
                                objEDSAssembly                    == null || objEDSAssembly.FullName                   == null || objEDSAssembly.FullName == "" ||
                                objOAEAssembly                    == null || objOAEAssembly.FullName                   == null || objOAEAssembly.FullName == "" ||
                                objWDSAssembly                    == null || objWDSAssembly.FullName                   == null || objWDSAssembly.FullName == "" ||
                                objIconsAssembly                  == null || objIconsAssembly.FullName                 == null || objIconsAssembly.FullName == "")
                            {
                                return UserProfileStatus.ImportMissReferencedDLLError;
                            }

                            Type objTypeUserProfileCollection  = null;
                            Type objTypeUserProfile            = null;
                            Type objTypeEDSUser                = null;
                            Type objTypeWDSUser                = null;
                            Type objTypeWDSWebsite             = null;
                            Type objTypeWDSProfiles            = null;
                            Type objTypeQLIcon                 = null;
                            Type objTypeQLData                 = null;
                            Type objTypeQLImage                = null;

                            // Assembly.GetType returns null when a full type name is absent, which
                            // the following check turns into ImportMissReferencedDLLError.
                            objTypeUserProfileCollection       = objProfileManagementAssembly.GetType("SyraRia.ProfileManagement.CTSUserProfileCollection");
                            objTypeUserProfile                 = objProfileManagementAssembly.GetType("SyraRia.ProfileManagement.CTSUserProfile");
                            objTypeEDSUser                     = objEDSAssembly.GetType("SyraRia.EDS.EDSUser");
                            objTypeWDSUser                     = objWDSAssembly.GetType("SyraRia.WDS.WDSUser");
                            objTypeWDSWebsite                  = objWDSAssembly.GetType("SyraRia.WDS.WDSWebsite");
                            objTypeWDSProfiles                 = objWDSAssembly.GetType("SyraRia.WDS.WDSProfile");
                            objTypeQLIcon                      = objIconsAssembly.GetType("SyraRia.Icons.QLIcon");
                            objTypeQLData                      = objIconsAssembly.GetType("SyraRia.Icons.QLData");
                            objTypeQLImage                     = objIconsAssembly.GetType("SyraRia.Icons.QLImage");

                            // All nine types must be found; the reflection steps below assume none
                            // is null.
                            if (objTypeUserProfileCollection   == null || objTypeUserProfileCollection.FullName    == null || objTypeUserProfileCollection.FullName == "" ||
                                objTypeUserProfile             == null || objTypeUserProfile.FullName              == null || objTypeUserProfile.FullName == "" ||
                                objTypeEDSUser                 == null || objTypeEDSUser.FullName                  == null || objTypeEDSUser.FullName == "" ||
                                objTypeWDSUser                 == null || objTypeWDSUser.FullName                  == null || objTypeWDSUser.FullName == "" ||
                                objTypeWDSWebsite              == null || objTypeWDSWebsite.FullName               == null || objTypeWDSWebsite.FullName == "" ||
                                objTypeWDSProfiles             == null || objTypeWDSProfiles.FullName              == null || objTypeWDSProfiles.FullName == "" ||
                                objTypeQLIcon                  == null || objTypeQLIcon.FullName                   == null || objTypeQLIcon.FullName == "" ||
                                objTypeQLData                  == null || objTypeQLData.FullName                   == null || objTypeQLData.FullName == "" ||
                                objTypeQLImage                 == null || objTypeQLImage.FullName                  == null || objTypeQLImage.FullName == "")
                            {
                                return UserProfileStatus.ImportMissReferencedDLLError;
                            }

                            MethodInfo methodInfoGetAllCTSUserProfiles = null;
                            MethodInfo methodInfoGetAllWebsites = null;
                            MethodInfo methodInfoGetAllProfiles = null;

                            // MakeByRefType builds the ArrayList& parameter type that an out or
                            // ref ArrayList parameter has. GetMethod matches on that exact
                            // signature and returns null if the method differs.
                            methodInfoGetAllCTSUserProfiles = objTypeUserProfileCollection.GetMethod("GetAllCTSUserProfiles", new Type[] {typeof (ArrayList).MakeByRefType()});
                            methodInfoGetAllWebsites = objTypeWDSUser.GetMethod("GetAllWebsites", new Type[] {typeof(ArrayList).MakeByRefType()});
                            methodInfoGetAllProfiles = objTypeWDSWebsite.GetMethod("GetAllProfiles", new Type[] {typeof(ArrayList).MakeByRefType()});

                            // A missing enumeration method also counts as a missing reference,
                            // because the profile list and website lists can only be reached
                            // through these three calls.
                            if (methodInfoGetAllCTSUserProfiles        == null || methodInfoGetAllCTSUserProfiles.Name   == null || methodInfoGetAllCTSUserProfiles.Name == "" ||
                                methodInfoGetAllWebsites               == null || methodInfoGetAllWebsites.Name          == null || methodInfoGetAllWebsites.Name == "" ||
                                methodInfoGetAllProfiles               == null || methodInfoGetAllProfiles.Name          == null || methodInfoGetAllProfiles.Name == "")
                            {
                                return UserProfileStatus.ImportMissReferencedDLLError;
                            }

                            Object objCTSUserProfileCollection = null;
                            Object objCTSUserProfile           = null;
                            Object objEDSUser                  = null;
                            Object objWDSUser                  = null;
                            Object objWDSWebsite               = null;
                            Object objWDSProfiles              = null;
                            Object objQLIcon                   = null;
                            Object objQLData                   = null;
                            Object objQLImage                  = null;

                            // Each type needs a public parameterless constructor; if one lacks it,
                            // CreateInstance throws and the call ends with Error. These variables
                            // are reassigned later to objects taken from the deserialized graph.
                            objCTSUserProfileCollection        = Activator.CreateInstance(objTypeUserProfileCollection);
                            objCTSUserProfile                  = Activator.CreateInstance(objTypeUserProfile);
                            objEDSUser                         = Activator.CreateInstance(objTypeEDSUser);
                            objWDSUser                         = Activator.CreateInstance(objTypeWDSUser);
                            objWDSWebsite                      = Activator.CreateInstance(objTypeWDSWebsite);
                            objWDSProfiles                     = Activator.CreateInstance(objTypeWDSProfiles);
                            objQLIcon                          = Activator.CreateInstance(objTypeQLIcon);
                            objQLData                          = Activator.CreateInstance(objTypeQLData);
                            objQLImage                         = Activator.CreateInstance(objTypeQLImage);

                            // Any null instance ends the call with ImportMissReferencedDLLError.
                            if (objCTSUserProfileCollection    == null ||
                                objCTSUserProfile              == null ||
                                objEDSUser                     == null ||
                                objWDSUser                     == null ||
                                objWDSWebsite                  == null ||
                                objWDSProfiles                 == null ||
                                objQLIcon                      == null ||
                                objQLData                      == null ||
                                objQLImage                     == null)
                            {
                                return UserProfileStatus.ImportMissReferencedDLLError;
                            }
                            
                            // Reset before deserializing, so only a successful password match
                            // below can open the later stages.
                            bRet = false;

                            // Deserializes the full older object graph from the decrypted stream;
                            // corrupt data throws and ends with Error through the outer catch.
                            objCTSUserProfileCollection = bf.Deserialize(cs);
                                     
                            if (objCTSUserProfileCollection != null)
                            {
                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Construct CTSUserProfileCollection Successfully And Get Password");

                                // Created before the password check, so a caller can receive a
                                // non-null but empty collection together with an Error status.
                                objUserProfileCollection_out = new UserProfileCollection();

                                PropertyInfo propertyInfoPassword = null;

                                propertyInfoPassword = objTypeUserProfileCollection.GetProperty("Password");

                                // If the graph has no Password property, bRet stays false, every
                                // later stage is skipped, and the call returns Error.
                                if (propertyInfoPassword != null && "Password" == propertyInfoPassword.Name)
                                {
                                    String strOldPassword = (String)propertyInfoPassword.GetValue(objCTSUserProfileCollection, null);

                                    // Exact, case-sensitive string comparison with the stored
                                    // password. A mismatch returns ImportPasswordError at once,
                                    // and finally still resets the native flag.
                                    if (strOldPassword == strPassword)
                                    {
                                        LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Password Correct");

                                        // The verified password becomes the loaded collection's
                                        // password.
                                        objUserProfileCollection_out.Password = strOldPassword;

                                        bRet = true;
                                    }
                                    else
                                    {
                                        LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Password Error");

                                        bRet = false;

                                        return UserProfileStatus.ImportPasswordError;
                                    }
                                }
                            }

                            if (bRet)
                            {
                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Start To Construct CTSUserProfile");

                                // Cleared again so that only a successful enumeration opens the
                                // conversion stages below.
                                bRet = false;
                                ArrayList arrayUserProfile = new ArrayList();
                                
                                // Invoke writes by-ref results back into this argument array. That
                                // is why the list is read from parmerters[0] after the call, not
                                // from arrayUserProfile.
                                Object[] parmerters = {arrayUserProfile};

                                // The return value is unboxed as int, so the reflected method must
                                // return exactly Int32; 1 means the list was filled.
                                int iRet = (int)methodInfoGetAllCTSUserProfiles.Invoke(objCTSUserProfileCollection, parmerters);

                                if (iRet == 1)
                                {
                                    LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Construct CTSUserProfile Successfully");

                                    arrayUserProfile = (ArrayList)parmerters[0];

                                    // Only the first profile is converted. An empty list makes
                                    // this index throw ArgumentOutOfRangeException, and the outer
                                    // catch returns Error.
                                    objCTSUserProfile = arrayUserProfile[0];
                                    
                                    bRet = true;
                                }
                            }

                            // The V2 object collects copied values stage by stage; objProfileV3 is
                            // replaced later through ProfileUpgrade's out parameter.
                            UserProfileVersion2 objProfileV2   = new UserProfileVersion2();
                            UserProfileVersion3 objProfileV3     = new UserProfileVersion3();

                            if (bRet)
                            {
                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Start To Construct Version Info");

                                PropertyInfo propertyInfo = null;

                                // A missing version property gives 0 instead of stopping the load.
                                propertyInfo = objTypeUserProfile.GetProperty("MajorVersion");

                                if (propertyInfo != null && "MajorVersion" == propertyInfo.Name)
                                {
                                    // Unboxing needs the exact stored type; a property of another
                                    // numeric type throws InvalidCastException and the load ends
                                    // with Error.
                                    objProfileV2.MajorVersion = (UInt32)propertyInfo.GetValue(objCTSUserProfile, null);
                                }
                                else
                                {
                                    objProfileV2.MajorVersion = (UInt32)0;
                                }

                                propertyInfo = null;

                                propertyInfo = objTypeUserProfile.GetProperty("MinorVersion");

                                if (propertyInfo != null && "MinorVersion" == propertyInfo.Name)
                                {
                                    objProfileV2.MinorVersion = (UInt32)propertyInfo.GetValue(objCTSUserProfile, null);
                                }
                                else
                                {
                                    objProfileV2.MinorVersion = (UInt32)0;
                                }
                            }

                            if (bRet)
                            {
                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Start To Construct EDSUser");

                                PropertyInfo propertyInfo = null;

                                // The EDS user section: present means each known property is
                                // copied, absent or null means the V2 EDSUser is set to null.
                                propertyInfo = objTypeUserProfile.GetProperty("EDSUser");

                                if (propertyInfo != null && "EDSUser" == propertyInfo.Name)
                                {
                                    objEDSUser = propertyInfo.GetValue(objCTSUserProfile, null);

                                    if (objEDSUser != null)
                                    {
                                        propertyInfo = null;

                                        // MajorVersion and MinorVersion fall back to 0 when
                                        // missing; the other EDS properties below are copied only
                                        // when present and otherwise keep the V2 defaults.
                                        propertyInfo = objTypeEDSUser.GetProperty("MajorVersion");

                                        if (propertyInfo != null && "MajorVersion" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.MajorVersion = (UInt32)propertyInfo.GetValue(objEDSUser, null);
                                        }
                                        else
                                        {
                                            objProfileV2.EDSUser.MajorVersion = (UInt32)0;
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("MinorVersion");

                                        if (propertyInfo != null && "MinorVersion" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.MinorVersion = (UInt32)propertyInfo.GetValue(objEDSUser, null);
                                        }
                                        else
                                        {
                                            objProfileV2.EDSUser.MinorVersion = (UInt32)0;
                                        }

                                        propertyInfo = null;

                                        // String properties are cast straight from GetValue; a
                                        // null stored value is copied as null.
                                        propertyInfo = objTypeEDSUser.GetProperty("SID");

                                        if (propertyInfo != null && "SID" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.SID = (String)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("Name");

                                        if (propertyInfo != null && "Name" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.Name = (String)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("Domain");

                                        if (propertyInfo != null && "Domain" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.Domain = (String)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("Password");

                                        if (propertyInfo != null && "Password" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.Password = (String)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("EnableAutoLogon");

                                        if (propertyInfo != null && "EnableAutoLogon" == propertyInfo.Name)
                                        {
                                            // Boolean properties are unboxed, so the stored value
                                            // must be exactly Boolean or InvalidCastException ends
                                            // the load.
                                            objProfileV2.EDSUser.EnableAutoLogon = (Boolean)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("EnableFUS");

                                        if (propertyInfo != null && "EnableFUS" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.EnableFUS = (Boolean)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("EnableQL");

                                        if (propertyInfo != null && "EnableQL" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.EnableQL = (Boolean)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("IsEnableIEToolBar");

                                        if (propertyInfo != null && "IsEnableIEToolBar" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.IsEnableIEToolBar = (Boolean)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("WinLogOnStatus");

                                        if (propertyInfo != null && "WinLogOnStatus" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.WinLogOnStatus = (Int32)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("TileImagePath");

                                        if (propertyInfo != null && "TileImagePath" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.TileImagePath = (String)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("TouchControlsIndex");

                                        if (propertyInfo != null && "TouchControlsIndex" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.TouchControlsIndex = (Int32)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("PremiumTrialNtfWinStatus");

                                        if (propertyInfo != null && "PremiumTrialNtfWinStatus" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.PremiumTrialNtfWinStatus = (Int32)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("iStartupFlag");

                                        if (propertyInfo != null && "iStartupFlag" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.iStartupFlag = (Int32)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("TouchToLaunchStatus");

                                        if (propertyInfo != null && "TouchToLaunchStatus" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.TouchToLaunchStatus = (Int32)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("ShowStartWindowAgainStatus");

                                        if (propertyInfo != null && "ShowStartWindowAgainStatus" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.ShowStartWindowAgainStatus = (Int32)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("RunFromTTLStatus");

                                        if (propertyInfo != null && "RunFromTTLStatus" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.RunFromTTLStatus = (Int32)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("Theme");

                                        if (propertyInfo != null && "Theme" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.Theme = (String)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("SavedScreenSaver");

                                        if (propertyInfo != null && "SavedScreenSaver" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.SavedScreenSaver = (String)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("UserGuid");

                                        if (propertyInfo != null && "UserGuid" == propertyInfo.Name)
                                        {
                                            // UserGuid is unboxed as a Guid; a property of any
                                            // other type throws.
                                            objProfileV2.EDSUser.UserGuid = (Guid)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("QuickLaunchAddsIndex");

                                        if (propertyInfo != null && "QuickLaunchAddsIndex" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.QuickLaunchAddsIndex = (Int32)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("WBFTempFingerCount");

                                        if (propertyInfo != null && "WBFTempFingerCount" == propertyInfo.Name)
                                        {
                                            // Unboxed as UInt32; a stored Int32 would throw
                                            // InvalidCastException here.
                                            objProfileV2.EDSUser.WBFTempFingerCount = (UInt32)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("UpgradeFromOldFMA");

                                        if (propertyInfo != null && "UpgradeFromOldFMA" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.UpgradeFromOldFMA = (Int32)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("LEDPosX");

                                        if (propertyInfo != null && "LEDPosX" == propertyInfo.Name)
                                        {
                                            // LEDPosX and LEDPosY are unboxed as double.
                                            objProfileV2.EDSUser.LEDPosX = (double)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("LEDPosY");

                                        if (propertyInfo != null && "LEDPosY" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.LEDPosY = (double)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("LEDEnabled");

                                        if (propertyInfo != null && "LEDEnabled" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.LEDEnabled = (Boolean)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("LEDDefaultEnabled");

                                        if (propertyInfo != null && "LEDDefaultEnabled" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.LEDDefaultEnabled = (Boolean)propertyInfo.GetValue(objEDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeEDSUser.GetProperty("LEDColor");

                                        if (propertyInfo != null && "LEDColor" == propertyInfo.Name)
                                        {
                                            objProfileV2.EDSUser.LEDColor = (String)propertyInfo.GetValue(objEDSUser, null);
                                        }
                                    }
                                    else
                                    {
                                        // The profile held no EDS user, so the V2 profile carries
                                        // none.
                                        objProfileV2.EDSUser = null;
                                    }
                                }
                                else
                                {
                                    // The profile type has no EDSUser property, treated the same
                                    // as a null user.
                                    objProfileV2.EDSUser = null;
                                }
                            }

                            if (bRet)
                            {
                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Start To Construct WDSUser");

                                PropertyInfo propertyInfo = null;

                                // The WDS user section: scalar fields first, then websites and
                                // their profiles through the two reflected enumeration methods.
                                propertyInfo = objTypeUserProfile.GetProperty("WDSUser");

                                if (propertyInfo != null && "WDSUser" == propertyInfo.Name)
                                {
                                    objWDSUser = propertyInfo.GetValue(objCTSUserProfile, null);

                                    if (objWDSUser != null)
                                    {
                                        propertyInfo = null;

                                        propertyInfo = objTypeWDSUser.GetProperty("MajorVersion");

                                        if (propertyInfo != null && "MajorVersion" == propertyInfo.Name)
                                        {
                                            objProfileV2.WDSUser.MajorVersion = (UInt32)propertyInfo.GetValue(objWDSUser, null);
                                        }
                                        else
                                        {
                                            // A missing version property gives 0, the same
                                            // fallback as for the EDS user.
                                            objProfileV2.WDSUser.MajorVersion = 0;
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeWDSUser.GetProperty("MinorVersion");

                                        if (propertyInfo != null && "MinorVersion" == propertyInfo.Name)
                                        {
                                            objProfileV2.WDSUser.MinorVersion = (UInt32)propertyInfo.GetValue(objWDSUser, null);
                                        }
                                        else
                                        {
                                            objProfileV2.WDSUser.MinorVersion = 0;
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeWDSUser.GetProperty("SID");

                                        if (propertyInfo != null && "SID" == propertyInfo.Name)
                                        {
                                            objProfileV2.WDSUser.SID = (String)propertyInfo.GetValue(objWDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeWDSUser.GetProperty("Name");

                                        if (propertyInfo != null && "Name" == propertyInfo.Name)
                                        {
                                            objProfileV2.WDSUser.Name = (String)propertyInfo.GetValue(objWDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeWDSUser.GetProperty("Domain");

                                        if (propertyInfo != null && "Domain" == propertyInfo.Name)
                                        {
                                            objProfileV2.WDSUser.Domain = (String)propertyInfo.GetValue(objWDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeWDSUser.GetProperty("IsWebLogOnActive");

                                        if (propertyInfo != null && "IsWebLogOnActive" == propertyInfo.Name)
                                        {
                                            objProfileV2.WDSUser.IsWebLogOnActive = (Int32)propertyInfo.GetValue(objWDSUser, null);
                                        }

                                        propertyInfo = null;

                                        propertyInfo = objTypeWDSUser.GetProperty("IsExportedToTrueAPI");

                                        if (propertyInfo != null && "IsExportedToTrueAPI" == propertyInfo.Name)
                                        {
                                            objProfileV2.WDSUser.IsExportedToTrueAPI = (Boolean)propertyInfo.GetValue(objWDSUser, null);
                                        }

                                        // Same write-back pattern as the profile enumeration: the
                                        // filled list is read from the argument array after
                                        // Invoke.
                                        ArrayList arrayWebsites = new ArrayList();
                                        Object[] parmerters = {arrayWebsites};

                                        int iRet = (int)methodInfoGetAllWebsites.Invoke(objWDSUser, parmerters);
                                        
                                        // Any result other than 1 leaves the V2 WDS user with its
                                        // scalar fields but no websites.
                                        if (iRet == 1)
                                        {
                                            LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Construct Websites Successfully");

                                            arrayWebsites = (ArrayList)parmerters[0];
                                            
                                            if (arrayWebsites.Count > 0)
                                            {
                                                WDSWebsiteVersion2 objWebsite = null;
                                                WDSProfileVersion2 objProfile = null;
                                                ArrayList objProfiles = null;
                                                Object []subparamrters = null;

                                                for (int i = 0; i < arrayWebsites.Count; i++)
                                                {
                                                    // Each element is read through the WDSWebsite type's
                                                    // properties; a website without a property keeps the
                                                    // V2 default for that field.
                                                    objWDSWebsite = arrayWebsites[i];
                                                    objWebsite = new WDSWebsiteVersion2();

                                                    propertyInfo = null;

                                                    propertyInfo = objTypeWDSWebsite.GetProperty("Name");

                                                    if (propertyInfo != null && "Name" == propertyInfo.Name)
                                                    {
                                                        objWebsite.Name = (String)propertyInfo.GetValue(objWDSWebsite, null);
                                                    }

                                                    propertyInfo = null;

                                                    propertyInfo = objTypeWDSWebsite.GetProperty("QLAccountName");

                                                    if (propertyInfo != null && "QLAccountName" == propertyInfo.Name)
                                                    {
                                                        objWebsite.QLAccountName = (String)propertyInfo.GetValue(objWDSWebsite, null);
                                                    }
                                                    
                                                    // A new list and argument array for each website, so
                                                    // profiles from one website never reach the next.
                                                    objProfiles = new ArrayList();

                                                    subparamrters = new Object[] {objProfiles};

                                                    // Another Int32 unbox; 1 means this website's
                                                    // profiles were returned.
                                                    iRet = (int)methodInfoGetAllProfiles.Invoke(objWDSWebsite, subparamrters);

                                                    if (iRet == 1)
                                                    {
                                                        objProfiles = (ArrayList)subparamrters[0];

                                                        if (objProfiles.Count > 0)
                                                        {
                                                            // Each stored profile becomes a WDSProfileVersion2
                                                            // carrying UserID, Password, IsLogInWithFP, FormId
                                                            // and FullAddress when present.
                                                            for (int j = 0; j < objProfiles.Count; j++)
                                                            {
                                                                objWDSProfiles = objProfiles[j];

                                                                objProfile = new WDSProfileVersion2();

                                                                propertyInfo = null;

                                                                propertyInfo = objTypeWDSProfiles.GetProperty("UserID");

                                                                if (propertyInfo != null && "UserID" == propertyInfo.Name)
                                                                {
                                                                    objProfile.UserID = (String)propertyInfo.GetValue(objWDSProfiles, null);
                                                                }

                                                                propertyInfo = null;

                                                                propertyInfo = objTypeWDSProfiles.GetProperty("Password");

                                                                if (propertyInfo != null && "Password" == propertyInfo.Name)
                                                                {
                                                                    objProfile.Password = (String)propertyInfo.GetValue(objWDSProfiles, null);
                                                                }

                                                                propertyInfo = null;

                                                                propertyInfo = objTypeWDSProfiles.GetProperty("IsLogInWithFP");

                                                                if (propertyInfo != null && "IsLogInWithFP" == propertyInfo.Name)
                                                                {
                                                                    objProfile.IsLogInWithFP = (Int32)propertyInfo.GetValue(objWDSProfiles, null);
                                                                }

                                                                propertyInfo = null;

                                                                propertyInfo = objTypeWDSProfiles.GetProperty("FormId");

                                                                if (propertyInfo != null && "FormId" == propertyInfo.Name)
                                                                {
                                                                    objProfile.FormId = (String)propertyInfo.GetValue(objWDSProfiles, null);
                                                                }

                                                                propertyInfo = null;

                                                                propertyInfo = objTypeWDSProfiles.GetProperty("FullAddress");

                                                                if (propertyInfo != null && "FullAddress" == propertyInfo.Name)
                                                                {
                                                                    objProfile.FullAddress = (String)propertyInfo.GetValue(objWDSProfiles, null);
                                                                }

                                                                // The converted profile is attached to the website
                                                                // being built.
                                                                objWebsite.AddProfile(objProfile);
                                                            }
                                                        }
                                                    }

                                                    // The website is added even when its profile
                                                    // enumeration failed, so it can arrive with no
                                                    // profiles.
                                                    objProfileV2.WDSUser.AddWebsite(objWebsite);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A null WDS user in the graph gives a null V2 WDSUser,
                                        // which ProfileUpgrade maps to a null version-3 WDSUser.
                                        objProfileV2.WDSUser = null;
                                    }
                                }
                                else
                                {
                                    objProfileV2.WDSUser = null;
                                }
                            }

                            if (bRet)
                            {
                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Start To Construct Guid");

                                PropertyInfo propertyInfo = null;

                                // The value is cast to List<String>; a property of another list
                                // type throws InvalidCastException and ends the load with Error.
                                propertyInfo = objTypeUserProfile.GetProperty("ListUserGuid");

                                if (propertyInfo != null && "ListUserGuid" == propertyInfo.Name)
                                {
                                    objProfileV2.ListUserGuid = (System.Collections.Generic.List<String>)propertyInfo.GetValue(objCTSUserProfile, null);
                                }
                                else
                                {
                                    objProfileV2.ListUserGuid = null;
                                }
                            }

                            if (bRet)
                            {
                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Start To Construct QLData");

                                PropertyInfo propertyInfo = null;

                                // The quick-launch data list is read through the non-generic
                                // IList, so the stored element type does not matter for the loop.
                                propertyInfo = objTypeUserProfile.GetProperty("ListQLData");

                                if (propertyInfo != null && "ListQLData" == propertyInfo.Name)
                                {
                                    System.Collections.IList objListQLData = (System.Collections.IList)propertyInfo.GetValue(objCTSUserProfile, null);

                                    if (objListQLData != null)
                                    {
                                        PropertyInfo objPropertyInfo = null;

                                        QLDataVersion2 objQLDataV2 = null;

                                        for (int i = 0; i < objListQLData.Count; i++)
                                        {
                                            objQLData = objListQLData[i];

                                            objQLDataV2 = new QLDataVersion2();

                                            objPropertyInfo = objTypeQLData.GetProperty("QLIconType");

                                            if (objPropertyInfo != null && "QLIconType" == objPropertyInfo.Name)
                                            {
                                                // Each stored enum value is unboxed into the
                                                // matching Version2 enum type.
                                                objQLDataV2.QLIconType = (eQLIconTypeVersion2)objPropertyInfo.GetValue(objQLData, null);
                                            }

                                            objPropertyInfo = null;

                                            objPropertyInfo = objTypeQLData.GetProperty("QLIconUri");

                                            if (objPropertyInfo != null && "QLIconUri" == objPropertyInfo.Name)
                                            {
                                                objQLDataV2.QLIconUri = (String)objPropertyInfo.GetValue(objQLData, null);
                                            }

                                            objPropertyInfo = null;

                                            objPropertyInfo = objTypeQLData.GetProperty("QLIconTip");

                                            if (objPropertyInfo != null && "QLIconTip" == objPropertyInfo.Name)
                                            {
                                                objQLDataV2.QLIconTip = (String)objPropertyInfo.GetValue(objQLData, null);
                                            }

                                            objPropertyInfo = null;

                                            objPropertyInfo = objTypeQLData.GetProperty("QLIconLaunchPath");

                                            if (objPropertyInfo != null && "QLIconLaunchPath" == objPropertyInfo.Name)
                                            {
                                                objQLDataV2.QLIconLaunchPath = (String)objPropertyInfo.GetValue(objQLData, null);
                                            }

                                            objPropertyInfo = null;

                                            objPropertyInfo = objTypeQLData.GetProperty("QLIconIsNeedSSO");

                                            if (objPropertyInfo != null && "QLIconIsNeedSSO" == objPropertyInfo.Name)
                                            {
                                                objQLDataV2.QLIconIsNeedSSO = (Boolean)objPropertyInfo.GetValue(objQLData, null);
                                            }

                                            objPropertyInfo = null;

                                            objPropertyInfo = objTypeQLData.GetProperty("QLDataFingerType");

                                            if (objPropertyInfo != null && "QLDataFingerType" == objPropertyInfo.Name)
                                            {
                                                objQLDataV2.QLDataFingerType = (eFingerTypeVersion2)objPropertyInfo.GetValue(objQLData, null);
                                            }

                                            objPropertyInfo = null;

                                            objPropertyInfo = objTypeQLData.GetProperty("QLDataBaseType");

                                            if (objPropertyInfo != null && "QLDataBaseType" == objPropertyInfo.Name)
                                            {
                                                objQLDataV2.QLDataBaseType = (eQLIconDataBaseTypeVersion2)objPropertyInfo.GetValue(objQLData, null);
                                            }

                                            // Each converted entry is appended; a missing property
                                            // leaves that field at its V2 default.
                                            objProfileV2.ListQLData.Add(objQLDataV2);
                                        }
                                    }
                                    else
                                    {
                                        // A null list in the graph gives a null V2 ListQLData, one
                                        // of the two inputs ProfileUpgrade uses to decide on
                                        // building SDS shortcuts.
                                        objProfileV2.ListQLData = null;
                                    }
                                }
                                else
                                {
                                    objProfileV2.ListQLData = null;
                                }
                            }

                            if (bRet)
                            {
                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Start To Construct QLIcon");

                                PropertyInfo propertyInfo = null;

                                // Icon entries use the same pattern as the data entries, without
                                // the finger and database-type fields.
                                propertyInfo = objTypeUserProfile.GetProperty("LstQLIcon");

                                if (propertyInfo != null && "LstQLIcon" == propertyInfo.Name)
                                {
                                    System.Collections.IList objListQLIcon = (System.Collections.IList)propertyInfo.GetValue(objCTSUserProfile, null);

                                    if (objListQLIcon != null)
                                    {
                                        PropertyInfo objPropertyInfo = null;

                                        QLIconVersion2 objQLIconV2 = null;                                        

                                        for (int i = 0; i < objListQLIcon.Count; i++)
                                        {
                                            objQLIcon = objListQLIcon[i];

                                            objQLIconV2 = new QLIconVersion2();

                                            objPropertyInfo = objTypeQLIcon.GetProperty("QLIconType");

                                            if (objPropertyInfo != null && "QLIconType" == objPropertyInfo.Name)
                                            {
                                                objQLIconV2.QLIconType = (eQLIconTypeVersion2)objPropertyInfo.GetValue(objQLIcon, null);
                                            }

                                            objPropertyInfo = null;

                                            objPropertyInfo = objTypeQLIcon.GetProperty("QLIconUri");

                                            if (objPropertyInfo != null && "QLIconUri" == objPropertyInfo.Name)
                                            {
                                                objQLIconV2.QLIconUri = (String)objPropertyInfo.GetValue(objQLIcon, null);
                                            }

                                            objPropertyInfo = null;

                                            objPropertyInfo = objTypeQLIcon.GetProperty("QLIconTip");

                                            if (objPropertyInfo != null && "QLIconTip" == objPropertyInfo.Name)
                                            {
                                                objQLIconV2.QLIconTip = (String)objPropertyInfo.GetValue(objQLIcon, null);
                                            }

                                            objPropertyInfo = null;

                                            objPropertyInfo = objTypeQLIcon.GetProperty("QLIconLaunchPath");

                                            if (objPropertyInfo != null && "QLIconLaunchPath" == objPropertyInfo.Name)
                                            {
                                                objQLIconV2.QLIconLaunchPath = (String)objPropertyInfo.GetValue(objQLIcon, null);
                                            }

                                            objPropertyInfo = null;

                                            objPropertyInfo = objTypeQLIcon.GetProperty("QLIconIsNeedSSO");

                                            if (objPropertyInfo != null && "QLIconIsNeedSSO" == objPropertyInfo.Name)
                                            {
                                                objQLIconV2.QLIconIsNeedSSO = (Boolean)objPropertyInfo.GetValue(objQLIcon, null);
                                            }
                                            
                                            // Every icon is appended; ProfileUpgrade later filters
                                            // them by QLIconType.
                                            objProfileV2.LstQLIcon.Add(objQLIconV2);
                                        }
                                    }
                                    else
                                    {
                                        objProfileV2.LstQLIcon = null;
                                    }
                                }
                                else
                                {
                                    objProfileV2.LstQLIcon = null;
                                }
                            }

                            if (bRet)
                            {
                                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Start To Construct QLImage");

                                PropertyInfo propertyInfo = null;

                                // Image entries carry a URI, raw bytes and an existence flag.
                                propertyInfo = objTypeUserProfile.GetProperty("LstQLImage");

                                if (propertyInfo != null && "LstQLImage" == propertyInfo.Name)
                                {
                                    System.Collections.IList objListQLImage = (System.Collections.IList)propertyInfo.GetValue(objCTSUserProfile, null);

                                    if (objListQLImage != null)
                                    {
                                        PropertyInfo objPropertyInfo = null;

                                        QLImageVersion2 objQLImageV2 = null;

                                        for (int i = 0; i < objListQLImage.Count; i++)
                                        {
                                            objQLImage = objListQLImage[i];

                                            objQLImageV2 = new QLImageVersion2();

                                            objPropertyInfo = objTypeQLImage.GetProperty("QLImageUri");

                                            if (objPropertyInfo != null && "QLImageUri" == objPropertyInfo.Name)
                                            {
                                                objQLImageV2.QLImageUri = (String)objPropertyInfo.GetValue(objQLImage, null);
                                            }

                                            objPropertyInfo = null;

                                            objPropertyInfo = objTypeQLImage.GetProperty("QLImageData");

                                            if (objPropertyInfo != null && "QLImageData" == objPropertyInfo.Name)
                                            {
                                                // The byte array is assigned by reference from the
                                                // reflected property.
                                                objQLImageV2.QLImageData = (Byte [])objPropertyInfo.GetValue(objQLImage, null);
                                            }

                                            objPropertyInfo = null;

                                            objPropertyInfo = objTypeQLImage.GetProperty("IsQLImageExist");

                                            if (objPropertyInfo != null && "IsQLImageExist" == objPropertyInfo.Name)
                                            {
                                                objQLImageV2.IsQLImageExist = (Boolean)objPropertyInfo.GetValue(objQLImage, null);
                                            }

                                            objProfileV2.LstQLImage.Add(objQLImageV2);
                                        }
                                    }
                                    else
                                    {
                                        objProfileV2.LstQLImage = null;
                                    }
                                }
                                else
                                {
                                    objProfileV2.LstQLImage = null;
                                }
                            }

                            // Only a successful ProfileUpgrade adds the profile and sets Success.
                            // Otherwise the out collection holds at most the password and the
                            // status stays Error.
                            if (bRet && ProfileUpgrade(objProfileV2, out objProfileV3))
                            {
                                objUserProfileCollection_out.UserProfiles.Add(objProfileV3);

                                eRet = UserProfileStatus.Success;
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Exceptions from loading, reflection, casts or deserialization all end up here,
                // with eRet left at the value it had.
                string error = e.Message;

                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CPMPersistentManager::LoadProfileVersion2():", error);
            }
            finally
            {
                // Clears the native flag on every exit, whether the call returned early, threw or
                // ran to the end.
                SetProfileVersion2State(0);
            
                if (cs != null)
                {
                    cs.Close();
                    cs = null;
                }

                // The FileStream is closed even if the CryptoStream above was never created.
                if (filestream != null)
                {
                    filestream.Close();
                    filestream = null;
                }

                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CPMPersistentManager::LoadProfileVersion2() With eRet = ", eRet.ToString());
            }

            return eRet;
        }

        /// <summary>
        /// Converts one version-2 profile into a version-3 profile. It returns true when WDS
        /// websites were enumerated or when either quick-launch list was present. On false or on an
        /// exception, ProfileV3 may be null or partly built.
        /// </summary>
        private bool ProfileUpgrade(UserProfileVersion2 ProfileV2, out UserProfileVersion3 ProfileV3)
        {
            bool bRet = false;

            ProfileV3 = null;

            try
            {
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Entering CPMPersistentManager::ProfileUpgrade()");

                // A null input returns false with ProfileV3 left null.
                if (ProfileV2 != null)
                {
                    ProfileV3 = new UserProfileVersion3();

                    LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Upgrade EDSUser To Null");

                    // The version-3 profile gets no EDSUser, whatever the version-2 profile held.
                    ProfileV3.EDSUser = null;

                    if (ProfileV2.WDSUser != null)
                    {
                        LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Start To Upgrade WDSUser");

                        ArrayList objWebsites = null;
                        ArrayList objProfiles = null;

                        WDSWebsiteVersion3 objWebsite = null;
                        WDSProfileVersion3 objProfile = null;

                        // Only a result of 1 converts websites and sets bRet; any other result
                        // sets WDSUser to null.
                        if (ProfileV2.WDSUser.GetAllWebsites(out objWebsites) == 1)
                        {
                            foreach (WDSWebsiteVersion2 objwebv2 in objWebsites)
                            {
                                objWebsite = new WDSWebsiteVersion3();
                                // The name is lowercased before the comparison, so this one listed
                                // address matches in any letter case and is stored under the
                                // shorter host literal. Every other name is copied unchanged as
                                // the domain.
                                if (objwebv2.Name.ToLower() == "www.google.com/accounts")
                                {
                                    objWebsite.Domain = "www.google.com";
                                    
                                }
                                else
                                {
                                    objWebsite.Domain = objwebv2.Name;
                                }

                                // The version-2 QLAccountName becomes the version-3 SOAccount.
                                objWebsite.SOAccount = objwebv2.QLAccountName;

                                if (objwebv2.GetAllProfiles(out objProfiles) == 1)
                                {
                                    foreach (WDSProfileVersion2 objprofv2 in objProfiles)
                                    {
                                        objProfile = new WDSProfileVersion3();

                                        // UserID maps to Account; Password and FormId are copied
                                        // as they are.
                                        objProfile.Account = objprofv2.UserID;
                                        objProfile.Password = objprofv2.Password;
                                        objProfile.FormId = objprofv2.FormId;
                                        // OTPBound takes uint.MaxValue, the same starting value
                                        // DataBaseUpgrade gives to migrated 3.1 profiles.
                                        objProfile.OTPBound = uint.MaxValue;

                                        if (!(objprofv2.FullAddress.StartsWith (@"http:\\")  || 
                                              objprofv2.FullAddress.StartsWith (@"http://")  || 
                                              objprofv2.FullAddress.StartsWith (@"https:\\") || 
                                              objprofv2.FullAddress.StartsWith (@"https://")))
                                        {
                                            objProfile.FullAddr = @"http://" + objprofv2.FullAddress;
                                        }
                                        else
                                        {
                                            objProfile.FullAddr = objprofv2.FullAddress;
                                        }
 
                                        objWebsite.AddProfile(objProfile);
                                    }
                                }

                                // Each converted website is added, even when it has no profiles.
                                ProfileV3.WDSUser.AddWebsite(objWebsite);
                            }

                            // Set once the website enumeration succeeds, even if it returned no
                            // websites.
                            bRet = true;
                        }
                        else
                        {
                            // The enumeration failed, so the version-3 profile carries no WDS
                            // user.
                            ProfileV3.WDSUser = null;
                        }
                    }
                    else
                    {
                        ProfileV3.WDSUser = null;
                    }

                    // SDS shortcuts are built when either quick-launch list is present; both lists
                    // being null sets SDSUser to null.
                    if (ProfileV2.ListQLData != null || ProfileV2.LstQLIcon != null)
                    {
                        LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Start To Upgrade SDSUser");

                        SDSWebShortcutVersion3 objWebShortcut = null;

                        if (ProfileV2.ListQLData != null)
                        {
                            foreach (QLDataVersion2 objqldatav2 in ProfileV2.ListQLData)
                            {
                                // Only data entries that are not External_NoDataBase and whose
                                // base type is Website become shortcuts. An External_NoDataBase
                                // entry is skipped whatever its base type.
                                if (objqldatav2.QLIconType != eQLIconTypeVersion2.QLIcon_External_NoDataBase && objqldatav2.QLDataBaseType == eQLIconDataBaseTypeVersion2.QLIcon_DataBase_Website)
                                {
                                    objWebShortcut = new SDSWebShortcutVersion3();

                                    if (!(objqldatav2.QLIconLaunchPath.StartsWith(@"http:\\")  ||
                                          objqldatav2.QLIconLaunchPath.StartsWith(@"http://")  || 
                                          objqldatav2.QLIconLaunchPath.StartsWith(@"https:\\") || 
                                          objqldatav2.QLIconLaunchPath.StartsWith(@"https://")))
                                    {
                                        objWebShortcut.Url = @"http://" + objqldatav2.QLIconLaunchPath;
                                        objWebShortcut.FullAddr = @"http://" + objqldatav2.QLIconLaunchPath;
                                    }
                                    else
                                    {
                                        objWebShortcut.Url = objqldatav2.QLIconLaunchPath;
                                        objWebShortcut.FullAddr = objqldatav2.QLIconLaunchPath;
                                    }

                                    objWebShortcut.IconRef = "";
                                    objWebShortcut.Tip = objqldatav2.QLIconTip;
                                    // Every migrated shortcut starts out shown.
                                    objWebShortcut.IsShowed = 1;

                                    // IsPreloaded is 1 only for Internal_DataBase entries and 0
                                    // for every other type that passed the filter.
                                    if (objqldatav2.QLIconType == eQLIconTypeVersion2.QLIcon_Internal_DataBase)
                                    {
                                        objWebShortcut.IsPreloaded = 1;
                                    }
                                    else
                                    {
                                        objWebShortcut.IsPreloaded = 0;
                                    }

                                    // Every migrated shortcut gets category 1.
                                    objWebShortcut.CategoryType = 1;

                                    ProfileV3.SDSUser.AddWebShortcut(objWebShortcut);
                                }
                            }
                        }

                        if (ProfileV2.LstQLIcon != null)
                        {
                            foreach (QLIconVersion2 objqliconv2 in ProfileV2.LstQLIcon)
                            {
                                // Icons are filtered on their type alone; unlike data entries,
                                // there is no base-type test.
                                if (objqliconv2.QLIconType != eQLIconTypeVersion2.QLIcon_External_NoDataBase)
                                {
                                    objWebShortcut = new SDSWebShortcutVersion3();

                                    // A null launch path throws here, and the catch returns bRet
                                    // with ProfileV3 partly filled.
                                    if (!(objqliconv2.QLIconLaunchPath.StartsWith(@"http:\\")  || 
                                          objqliconv2.QLIconLaunchPath.StartsWith(@"http://")  || 
                                          objqliconv2.QLIconLaunchPath.StartsWith(@"https:\\") || 
                                          objqliconv2.QLIconLaunchPath.StartsWith(@"https://")))
                                    {
                                        objWebShortcut.Url = @"http://" + objqliconv2.QLIconLaunchPath;
                                        objWebShortcut.FullAddr = @"http://" + objqliconv2.QLIconLaunchPath;
                                    }
                                    else
                                    {
                                        objWebShortcut.Url = objqliconv2.QLIconLaunchPath;
                                        objWebShortcut.FullAddr = objqliconv2.QLIconLaunchPath;
                                    }

                                    objWebShortcut.IconRef = "";
                                    objWebShortcut.Tip = objqliconv2.QLIconTip;
                                    objWebShortcut.IsShowed = 1;

                                    if (objqliconv2.QLIconType == eQLIconTypeVersion2.QLIcon_Internal_DataBase)
                                    {
                                        objWebShortcut.IsPreloaded = 1;
                                    }
                                    else
                                    {
                                        objWebShortcut.IsPreloaded = 0;
                                    }

                                    objWebShortcut.CategoryType = 1;

                                    // Shortcuts from icons are added after those from data
                                    // entries, so their order in SDSUser follows that sequence.
                                    ProfileV3.SDSUser.AddWebShortcut(objWebShortcut);
                                }
                            }
                        }

                        // Set even when no entry passed the filters, since at least one list was
                        // present.
                        bRet = true;
                    }
                    else
                    {
                        // With WDSUser null and both lists null, bRet stays false and
                        // LoadProfileVersion2 ends with Error.
                        ProfileV3.SDSUser = null;
                    }
                }
            }
            catch (System.Exception e)
            {
                // An exception leaves bRet as it was, so a profile whose websites converted but
                // whose shortcut conversion failed still returns true.
                string error = e.Message;

                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exception Occured in CPMPersistentManager::ProfileUpgrade():", error);
            }
            finally
            {
                // Logs whether the conversion is treated as successful.
                LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Exiting CPMPersistentManager::ProfileUpgrade() With bRet =", bRet.ToString());
            }

            return bRet;
        }		
    }
}
