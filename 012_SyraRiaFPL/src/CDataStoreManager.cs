/*
 * Wraps calls to BioLayer that read two kinds of per-user lists and store item names to the KS.
 * Each method creates its own BioLayer, logs its entry and exit, and catches every exception.
 * Failures come back only through the return value: false for the two list readers, and -1 for
 * StoreToKS. No state is shared between calls except the logger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

using BioLayerAdapter;
using TSLogAdapter;

namespace SyraRia.FPL
{
    /// <summary>
    /// This class is responsible for getting the user GUID list and the KS files
    /// </summary>
    class CDataStoreManager
    {
        TSLogNet m_objLogger = new TSLogNet("SyraRiaFPL");

        /// <summary>
        /// Get the list of user defined FV names
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="lststrUserGuid_out"></param>
        /// <returns></returns>
        public bool GetUserGuidList(string strUserName, string strDomainName, out List<string> strListUserGuid_out)
        {
            bool bRet = false;
            
            // The out parameter must be assigned before anything can throw. If the BioLayer
            // constructor fails, the caller gets null together with false.
            strListUserGuid_out = null;
            
            try
            {
                m_objLogger.Trace("Entering CDataStoreManager::GetUserGuidList()");

                BioLayer objBioLayer = new BioLayer();

                strListUserGuid_out = new List<string>();
                
                // The list is passed by ref, so GetFV may fill it or replace it. Its bool result
                // becomes this method's result. If GetFV throws, the caller still receives the
                // list created above and false.
                bRet = objBioLayer.GetFV(FVType.GUID_FV, ref strListUserGuid_out);
                
            }
            catch (Exception oExc)
            {
                // The exception is logged and not rethrown, so bRet keeps its initial false.
                m_objLogger.Trace("Exception Occured in CDataStoreManager::GetUserGuidList():" , oExc.Message);
            }
            finally
            {

                // This runs on success and after a caught exception alike, so every call logs its
                // exit together with the final result.
                m_objLogger.Trace("Exiting CDataStoreManager::GetUserGuidList() With bRet =" , bRet.ToString());               
            }

            return bRet;

        }

        /// <summary>
        /// Get the list of user defined FV names
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="lststrUserGuid_out"></param>
        /// <returns></returns>
        public bool GetUserLockedItems(string strUserName, string strDomainName, out List<string> lststrUsersLockedItems_out)
        {
            bool bRet = false;

            // Same pattern as GetUserGuidList: the caller gets null only if a throw happens before
            // the list below is created.
            lststrUsersLockedItems_out = null;

            try
            {
                m_objLogger.Trace("Entering CDataStoreManager::GetUserLockedItems()");

                BioLayer objBioLayer = new BioLayer();

                lststrUsersLockedItems_out = new List<string>();

                // Only the FV type differs from GetUserGuidList; the result and failure handling
                // are the same.
                bRet = objBioLayer.GetFV(FVType.LOCKED_FILES_FV, ref lststrUsersLockedItems_out);

            }
            catch (Exception oExc)
            {
                m_objLogger.Trace("Exception Occured in CDataStoreManager::GetUserLockedItems():", oExc.Message);
            }
            finally
            {

                m_objLogger.Trace("Exiting CDataStoreManager::GetUserLockedItems() With bRet =", bRet.ToString());
            }

            return bRet;

        }

        
        /// <summary>
        /// Stores the given items to the KS
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="lststrItemName"></param>
        /// <returns></returns>
        public int StoreToKS(string strUserName, string strDomainName, List<string> lststrItemName)
        {
            // -1 is the result for every failure path, and 1 is the only success value. For
            // example, a null or empty list returns -1 without creating a BioLayer.
            int intResult = -1;
             
            try
            {
                m_objLogger.Trace("Entering CDataStoreManager::StoreToKS()");

                if (lststrItemName != null && lststrItemName.Count > 0)
                {
                    // Each item name is logged before the store is attempted, so the names show up
                    // in the log even when the store fails or throws.
                    foreach (string sTemp in lststrItemName)
                    {
                        m_objLogger.Trace("KS File: ",sTemp);
                    }

                    BioLayer objBioLayer = new BioLayer();
                    // intResult becomes 1 only when this call returns true. A false return or an
                    // exception leaves it at -1.
                    if (objBioLayer.StoreToKS(lststrItemName, 1))
                    {
                        intResult = 1;
                    }                    
                }
            }
            catch (Exception oExc)
            {
                m_objLogger.Trace("Exception Occured in CDataStoreManager::StoreToKS():" , oExc.Message);
            }
            finally
            {
                m_objLogger.Trace("Exiting CDataStoreManager::StoreToKS() With intResult =" , intResult.ToString());
                
            }

            return intResult;
        }
        


    }
}
