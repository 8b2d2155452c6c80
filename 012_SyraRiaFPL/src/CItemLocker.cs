/*
 * Encrypts a source file with a key derived from the first user profile GUID and writes a locked
 * file that also carries encrypted metadata and the metadata hash. Lock builds the output in one
 * pass: an 8-byte ciphertext length slot, the content streamed through a Rijndael CryptoStream in
 * 200000-byte chunks, the real length written back at offset 0, 30 filler bytes, a 2-byte metadata
 * length, the metadata encrypted by the private Lock overload under a key from a fixed GUID, then
 * the hash. Keys and IVs live in static fields replaced on every call, so all callers share them,
 * and LockingProcessedEvent reports bytes read per chunk.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using SyraRia.EDS;

namespace SyraRia.FPL
{
    internal class CItemLocker
    {
        // Class Members
        // GUID for locking meta data
        private static Guid m_gdMetaDataGuid;
        /// <summary>
        /// Metadata key and IV, exposed through the read-only properties below; they hold whatever
        /// the most recent Lock call received from GenerateKey.
        /// </summary>
        private static Byte[] m_lstbytLockingKeyForMetadata;
        private static Byte[] m_lstbytIVforMetadata;

        // The Locking key used to lock the item contents
        private static Byte[] m_lstbytLockingKeyForItemContent;
        // Initialization vector used to lock the item contents
        private static Byte[] m_lstbytIVforItemContent;
        /// <summary>
        /// Chunk size for the content loop and the size of the read buffer, so it must fit in an
        /// int for the casts in Lock.
        /// </summary>
        private static long m_nPartitionLength = 200000;

        private static NLog.Logger m_objLogger = null;


        // Class properties
        // Encryption key for metadata mentioned with '{get;}' is only get property
        public static Byte[] EncryptionKeyForMetaData { get { return m_lstbytLockingKeyForMetadata; } }

        public static Byte[] IvForMetaData { get { return m_lstbytIVforMetadata; } }

        // Class methods

        static CItemLocker()
        {
            // Static initializer
            // Allocate byte buffers for storing the locks

            try
            {
                m_objLogger = NLog.LogManager.GetLogger("SyraRia.FPLLocking.Log");
            }
            catch (System.Exception exp)
            {
                m_objLogger = null;
            }
            
            try
            {
                // Sized 32 and 16 bytes, matching a 256-bit Rijndael key and a 128-bit IV; the
                // GenerateKey calls in Lock replace these references through their out parameters.
                m_lstbytLockingKeyForMetadata = new Byte[32];
                m_lstbytIVforMetadata = new Byte[16];

                m_lstbytLockingKeyForItemContent = new Byte[32];
                m_lstbytIVforItemContent = new Byte[16];

                // GUID for metadata
                m_gdMetaDataGuid = new Guid("34175318-2427-4f87-8861-63518422255D");
                
            }
            catch (System.Exception Exp)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error(Exp.Message);
                }

            }
        }

        // This event fires every time when the locking process progresses.
        public static event LockingProgressDelegate LockingProcessedEvent;

        /// <summary>
        /// Locks strSourceFileName into strDestinationFileName, which is created or overwritten;
        /// objMetaData must have at least one entry in UserProfileGuids. There is no catch, so any
        /// I/O or crypto exception reaches the caller after the finally block closes the streams.
        /// </summary>
        public static enumLockingResult Lock(
                CFPLMetaData objMetaData,
                string strSourceFileName,
                string strDestinationFileName)
        {
            enumLockingResult nResult = enumLockingResult.LOCKINGRESULT_FAILED;

            FileStream fsInputFile = null;
            FileStream fsOutputFile = null;
            CryptoStream CoreContentStream = null;

            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering Lock(CFPLMetaData,string)");
                }

                // Generate keys for locking metadata and "item file content".
                KeyGenerator.GenerateKey(m_gdMetaDataGuid, out m_lstbytLockingKeyForMetadata, out m_lstbytIVforMetadata, true);
                // Only the first user profile GUID feeds the content key; other GUIDs in the list
                // do not change the ciphertext.
                KeyGenerator.GenerateKey(objMetaData.UserProfileGuids[0], out m_lstbytLockingKeyForItemContent, out m_lstbytIVforItemContent);

                // Open the input file.
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Creating input file stream");
                }
                fsInputFile = new FileStream(strSourceFileName, FileMode.Open, FileAccess.Read);

                // Open the output file.
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Creating output file stream");
                }
                fsOutputFile = new FileStream(strDestinationFileName, FileMode.Create, FileAccess.ReadWrite);

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Encrypting file : {0} to {1}", strSourceFileName, strDestinationFileName);
                }

                // Create the handle for encryption on the output file.
                RijndaelManaged objRijndaelManagedForItemLocking = new RijndaelManaged();
                ICryptoTransform ictEncryptorForItemContentLocking = objRijndaelManagedForItemLocking.CreateEncryptor(m_lstbytLockingKeyForItemContent, m_lstbytIVforItemContent);
                // The CryptoStream writes into fsOutputFile at that stream's current position,
                // which is why the seek below, made before any content is written, leaves 8 bytes
                // free at the start.
                CoreContentStream = new CryptoStream(fsOutputFile, ictEncryptorForItemContentLocking, CryptoStreamMode.Write);

                // Start the locking by calling a common subroutine dedicated for locking.
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Starting to Encrypting");
                }

                // Move the first 8 bytes for the purpose of writing encrypted file length
                fsOutputFile.Seek(8, SeekOrigin.Begin);

                BinaryReader reader = new BinaryReader(fsInputFile);

                long nInputStreamPosition = 0;
                int nReadLength = 0;

                byte[] bytBuffer = new Byte[m_nPartitionLength];

                int nLockingProgress = 0;

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering the do-while loop for core encryption");
                }

                // A zero-length file still runs the body once: Read returns 0, nothing is written
                // or reported, and 0 == Length ends the loop.
                do
                {

                    // The last chunk is shorter; a 450000-byte file gives reads of 200000, 200000
                    // and 50000, and the loop ends when the position reaches the length.
                    nReadLength = reader.Read(bytBuffer, 0, (int)m_nPartitionLength);

                    CoreContentStream.Write(bytBuffer, 0, nReadLength);

                    nInputStreamPosition += nReadLength;


                    if (fsInputFile.Length > 0)
                    {
                        nLockingProgress = ((int)((nInputStreamPosition * 100) / fsInputFile.Length));
                    }
                    else
                    {
                        nLockingProgress = 100;
                    }

                    // The event argument is this chunk's byte count, not a percentage, and empty
                    // reads are not reported.
                    if ((LockingProcessedEvent != null) && (nReadLength > 0))
                    {
                        LockingProcessedEvent(nReadLength);
                    }

                }
                while ((long)nInputStreamPosition != (long)fsInputFile.Length);

                // Emits the final padded block (PKCS7 by default), so the ciphertext is 1 to 16
                // bytes longer than the input: 450000 bytes become 450016. It must run before
                // Position is read, or the last block would be left out of the stored length.
                CoreContentStream.FlushFinalBlock();

                // Calculate the the length of the encrypted content
                long nLengthOfEncryptedContent = fsOutputFile.Position - 8;

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Encrypted file length : {0}", nLengthOfEncryptedContent);
                }

                // Get the bytes of the encrypted length
                byte[] lstbytLengthOfEncryptedContent = BitConverter.GetBytes(nLengthOfEncryptedContent);
                // Move to the start of the file
                fsOutputFile.Seek(0, SeekOrigin.Begin);

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Writing the encrypted file length at : {0}", fsOutputFile.Position);
                }
                // BitConverter uses machine byte order, little-endian on typical Windows hardware,
                // so these 8 bytes must be decoded the same way.
                fsOutputFile.Write(lstbytLengthOfEncryptedContent, 0, lstbytLengthOfEncryptedContent.Length);

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("After write encrypted file length, Position: {0}", fsOutputFile.Position);
                }

                // Seek to skip the length.
                fsOutputFile.Seek(nLengthOfEncryptedContent + 8, SeekOrigin.Begin);

                // Currently no use, this is 30 bytes that may used to lock meta data length and meta data.
                byte[] lstbytDummy = new byte[30];
                // The 30 filler bytes put the metadata length at 38 plus the ciphertext length;
                // for 450016 bytes of ciphertext it starts at offset 450054.
                int i;

                for (i = 0; i < 30; i++)
                {
                    lstbytDummy[i] = (byte)'A';
                }

                fsOutputFile.Write(lstbytDummy, 0, 30);

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Position after file writing : {0}", fsOutputFile.Position);
                }

                // Lock the meta data which will be a two byte length followed by the encrypted meta data.


                byte[] lstbytMetaData = System.Text.Encoding.Unicode.GetBytes(objMetaData.ToString());

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("MetaData byte length: {0}", lstbytMetaData.Length);
                }

                byte[] lstbytEncryptedMetaData;


                // lstbytEncryptedMetaData array is written with encrypted
                // meta data
                Lock(lstbytMetaData, m_lstbytLockingKeyForMetadata, m_lstbytIVforMetadata, out  lstbytEncryptedMetaData);

                // The cast keeps 16 bits, so the 2-byte field holds encrypted lengths up to 32767.
                // UTF-16 uses two bytes per character: 1000 characters give 2000 bytes, and
                // padding makes that 2016.
                short shLengthOfEncryptedMetaData = (short)lstbytEncryptedMetaData.Length;

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("MetaData encrypted byte length: {0}, length_of_encrypted_meta_data: {1}",
                        lstbytEncryptedMetaData.Length, shLengthOfEncryptedMetaData);
                }

                // BitConverter on a short yields exactly 2 bytes, the length prefix placed in
                // front of the encrypted metadata.
                byte[] lstbytLengthOfEncryptedMetaData = BitConverter.GetBytes(shLengthOfEncryptedMetaData);

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("length_of_encrypted_meta_data_bytes.Length: {0}", lstbytLengthOfEncryptedMetaData.Length);
                    m_objLogger.Trace("Before write meta data length, Position: {0}", fsOutputFile.Position);
                }

                // Write the length
                fsOutputFile.Write(lstbytLengthOfEncryptedMetaData, 0, lstbytLengthOfEncryptedMetaData.Length);


                if (m_objLogger != null)
                {
                    m_objLogger.Trace("After write meta data length, Position: {0}", fsOutputFile.Position);
                }
        

                // Then write the encrypted metadata.
                fsOutputFile.Write(lstbytEncryptedMetaData, 0, lstbytEncryptedMetaData.Length);


                if (m_objLogger != null)
                {
                    m_objLogger.Trace("After write meta data length, Position: {0}", fsOutputFile.Position);
                }

                // Write the meta data hash finally
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Generating hash");
                }

                byte[] hash;
                // The hash is written last with no length prefix, so its size is whatever
                // GenerateHash returns, and it ends the file.
                objMetaData.GenerateHash(out hash);

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("objMetaData.UserProfileGuids[0] = {0}, objMetaData.UserProfileGuids.Count = {1}",
                        objMetaData.UserProfileGuids[0],
                        objMetaData.UserProfileGuids.Count);
                }

                // This loop only logs each hash byte and writes nothing.
                for (int x = 0; x < hash.Length; x++)
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("MetaData hash byte # {0} : {1}", x, Convert.ToInt16(hash[x]));
                    }
                }

                fsOutputFile.Write(hash, 0, hash.Length);

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Meta data hash is written from Position : {0} to {1} of output file stream",
                                        fsOutputFile.Position - hash.Length, fsOutputFile.Position);
                }

                nResult = enumLockingResult.LOCKINGRESULT_OK;

                return nResult;
            }
            finally
            {
                // The CryptoStream is closed first; its final block was already flushed, so
                // closing it adds no bytes after the hash, and closing it also closes
                // fsOutputFile, so the next Close has nothing left to do.
                if (CoreContentStream != null)
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Closing the encrypting stream");
                    }
                    CoreContentStream.Close();
                }
  
                if (fsOutputFile != null)
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Closing the output file stream");
                    }
                    fsOutputFile.Close();
                }

                if (fsInputFile != null)
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Closing the input file stream");
                    }
                    fsInputFile.Close();
                }

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting Lock(CFPLMetaData,string)");
                }
            }
        }

        /// <summary>
        /// Encrypts a whole in-memory buffer with the given key and IV and returns the ciphertext
        /// through the out parameter. On any exception it logs the error, leaves the out value null
        /// and returns false.
        /// </summary>
        private static bool Lock(byte[] lstbytUnencryptedData,
                    byte[] lstbytEncryptionKey,
                    byte[] lstbytInitializationVector,
                    out byte[] lstbytEncryptedData_out)
        {
            bool bResult = false;
            lstbytEncryptedData_out = null;
            MemoryStream EncryptedDataStream = null;
            CryptoStream EncryptedContentStream = null;

            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering Lock(byte[],byte[],byte[],out byte[])");
                }
                RijndaelManaged rijndaelmanaged = new RijndaelManaged();
                ICryptoTransform encryptor = rijndaelmanaged.CreateEncryptor(lstbytEncryptionKey, lstbytInitializationVector);
                EncryptedDataStream = new MemoryStream();
                EncryptedContentStream = new CryptoStream(EncryptedDataStream, encryptor, CryptoStreamMode.Write);

                EncryptedContentStream.Write(lstbytUnencryptedData, 0, lstbytUnencryptedData.Length);
                // Must run before ToArray so the padded last block is in the copied bytes.
                EncryptedContentStream.FlushFinalBlock();

                byte[] lstbytEncryptedData = EncryptedDataStream.ToArray();

                lstbytEncryptedData_out = lstbytEncryptedData;
                bResult = true;
            }
            catch (Exception Exp)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occurred in Lock(byte[],byte[],byte[],out byte[]): " + Exp.Message);
                }

            }
            finally
            {
                // The ciphertext was already copied out by ToArray, so closing the MemoryStream
                // before the CryptoStream loses nothing.
                if (EncryptedDataStream != null)
                {
                    EncryptedDataStream.Close();
                }

                if (EncryptedContentStream != null)
                {
                    EncryptedContentStream.Close();
                }

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting Lock(byte[],byte[],byte[],out byte[])");
                }
            }

            return bResult;

        }
    }
}
