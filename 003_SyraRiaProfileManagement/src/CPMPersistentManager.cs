/*
 * Persists a profile collection to an encrypted file and reads it back, and looks up a single user
 * on top of that. Save and GetAllUsersInfo both get their transform from GetTransform, so the two
 * sides derive the same key and IV. GetUser reads the whole file through GetAllUsersInfo and then
 * searches the collection.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using SyraRia.TBAUtilities;

namespace SyraRia.ProfileManagement
{
    /// <summary>
    /// Writes and reads the version-2 profile backup: the CTSUserProfileCollection, serialized with
    /// BinaryFormatter into a Rijndael stream whose key and IV are derived from the GUID below.
    /// The passphrase travels inside, as the collection's Password.
    /// </summary>
    public class CPMPersistentManager
    {
        /// <summary>
        /// Created on the first call to GetInstance and shared after that; the class keeps no other
        /// changing state.
        /// </summary>
        private static CPMPersistentManager m_objInstance;
        private readonly string m_strencdecguid = "0C373FAB-7C83-4b2d-B18B-B298BD515E50";

        public static CPMPersistentManager GetInstance()
        {
            if (m_objInstance == null)
            {
                m_objInstance = new CPMPersistentManager();
            }
            return m_objInstance;
        }

        private ICryptoTransform GetTransform(bool bEncrypt)
        {
            // The salt is the GUID's own 16 bytes. Each call builds a fresh PasswordDeriveBytes,
            // so the byte sequence restarts and the first 16 bytes are always the key and the next
            // 16 the IV; swapping the two GetBytes calls would make existing files unreadable.
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(m_strencdecguid, new Guid(m_strencdecguid).ToByteArray());
            byte[] key = pdb.GetBytes(16);
            byte[] IV = pdb.GetBytes(16);
            SymmetricAlgorithm sa = new RijndaelManaged();
            return bEncrypt ? sa.CreateEncryptor(key, IV) : sa.CreateDecryptor(key, IV);
        }

        public bool Save(CTSUserProfileCollection objCollection, string strfilename)
        {
            try
            {
                // FileMode.Create replaces any existing file. The inner using disposes the
                // CryptoStream first, which writes the final padded block before the file closes.
                using (FileStream filestream = new FileStream(strfilename, FileMode.Create))
                using (CryptoStream cs = new CryptoStream(filestream, GetTransform(true), CryptoStreamMode.Write))
                {
                    new BinaryFormatter().Serialize(cs, objCollection);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns Success (1) with the file's collection; 0 with null when the file is missing or
        /// unreadable.
        /// </summary>
        public int GetAllUsersInfo(string strfilename, out CTSUserProfileCollection objCollection_out)
        {
            objCollection_out = null;
            try
            {
                using (FileStream filestream = new FileStream(strfilename, FileMode.Open, FileAccess.Read))
                using (CryptoStream cs = new CryptoStream(filestream, GetTransform(false), CryptoStreamMode.Read))
                {
                    // The binder rejects any type outside the profile set. A wrong key, a padding
                    // error or a rejected type throws and is reported as 0.
                    objCollection_out = (CTSUserProfileCollection)new BinaryFormatter { Binder = new CProfileTypesBinder() }.Deserialize(cs);
                }
            }
            catch (Exception)
            {
                objCollection_out = null;
                return 0;
            }
            return (int)UserProfileStatus.Success;
        }

        public int GetUser(string strfilename, string strUserName, string strDomainName, out CTSUserProfile objUser_out)
        {
            objUser_out = null;
            CTSUserProfileCollection objCollection = null;
            if (GetAllUsersInfo(strfilename, out objCollection) != (int)UserProfileStatus.Success)
            {
                return 0;
            }
            // The lookup's own status code is returned unchanged.
            return objCollection.GetCTSUserProfile(strUserName, strDomainName, out objUser_out);
        }
    }
}
