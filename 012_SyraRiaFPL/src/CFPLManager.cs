/*
 * Ties one user and domain to a data store manager and a locking manager created in the
 * constructor. StartUnlockOperation first asks the data store manager for the user's GUID list.
 * Only when that succeeds does it hand the requested item names and that list to the locking
 * manager. Exceptions in both the constructor and the operation are swallowed.
 */
using System;
using System.Collections.Generic;

using TSLogAdapter;
using System.Windows;
using FingerPrintLibraryDotNetForm;
using System.Windows.Forms;


namespace SyraRia.FPL
{
    class CFPLManager
    {
        CDataStoreManager m_objDataStoreManager;
        CLockingManager m_objLockingManager;
        TSLogNet m_objLogger;

        private string m_strUserName = "";
        private string m_strDomainName = "";
        

        /// <summary>
        /// Any exception here is swallowed, so members not yet assigned stay null for later calls.
        /// </summary>
        public CFPLManager(string strUserName, string strDomainName)
        {
            try
            {
                

                //Set the UserName and DomainName
                m_strUserName = strUserName;
                m_strDomainName = strDomainName;

                //Instantiate Class instance
                m_objDataStoreManager = new CDataStoreManager();
                m_objLockingManager = new CLockingManager();
                m_objLogger = new TSLogNet("SyraRiaFPL");
                                
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This method starts the unlock operation at the time of aunthentication
        /// </summary>
        public bool StartUnlockOperation(List<string> lststrItemsNames)
        {
            bool bStarted = false;
            try
            {
                m_objLogger.Trace("Entering CFPLManager::StartUnlockOperation()");

                List<string> lststrUserFVGuidHashes = null;

                // A false result skips unlocking entirely, and the method then returns false.
                if (m_objDataStoreManager.GetUserGuidList(m_strUserName, m_strDomainName, out lststrUserFVGuidHashes))
                {

                    //Start Unlocking the User's items
                    m_objLockingManager.StartUnlockingItem(lststrItemsNames, lststrUserFVGuidHashes);
                    // Set only after StartUnlockingItem returns without throwing.
                    bStarted = true;
                }
            }
            catch (Exception oExc)
            {
                m_objLogger.Trace("Exception Occured in CFPLManager::StartUnlockOperation():", oExc.Message);
            }
            finally
            {
                m_objLogger.Trace("Exiting CFPLManager::StartUnlockOperation()");
               
            }
            return bStarted;
        }
    }
}
