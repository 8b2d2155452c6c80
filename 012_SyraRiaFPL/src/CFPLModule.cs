using System;
using System.Collections.Generic;
using TSLogAdapter;
///-------------------------------------------------------------------------------------------
/// CFPLMODULE [Important]
///-------------------------------------------------------------------------------------------
/// This is the entry point class for the FPLModule. The FPL can be accessed from any Fats
/// modules through this module. All the public methods/member functions of this class to be
/// invoked by the Fats Modules. Since FPL only have the runtime services, there is no startup
/// service that main modules can bind to.
///-------------------------------------------------------------------------------------------
/// This class is implemented in a singleton pattern so that there is only one instance of this
/// class is exist at any time.
namespace SyraRia.FPL
{
    /// <summary>
    /// This class gives all the functionalities of SDK exposed to call
    /// </summary>
    public class CFPLModule
        : IFPLModule
    {
        #region Static variables
        /// <summary>
        /// Lazily created by GetInstance; the creation check is not synchronized, so concurrent
        /// first calls can each build an instance.
        /// </summary>
        static CFPLModule m_objFPLModuleInstance;
        #endregion
        #region Member variables
        /// Logger instance of TSLogAdaptor
        TSLogNet m_objLogger = new TSLogNet("SyraRiaFPL");
        #endregion
        #region Constructor & destructor
        /// <summary>
        /// Contructor
        /// </summary>
        private CFPLModule()
        {
        }
        #endregion
        #region CFPLMODULE Methods
        /// <summary>
        /// Use this function to get the SDK Instance
        /// </summary>
        /// <returns>Returns the SDK instance</returns>
        public static CFPLModule GetInstance()
        {
            // Instance is created on first request and reused afterwards.
            if (m_objFPLModuleInstance == null)
            {
                m_objFPLModuleInstance = new CFPLModule();
            }
            return m_objFPLModuleInstance;
        }
      
        /// <summary>
        /// This Function is used to store data to key storage.
        /// 
        /// This function will lock the files and Encrypt the files
        /// </summary>
        /// <param name="strUserName">Logged in user Name</param>
        /// <param name="strDomainName">The Domain name it is contained</param>
        /// <param name="lststrItemName">The list of files should locked and encrypted</param>
        /// <returns></returns>
        public int StoreToKS(string strUserName, string strDomainName, List<string> lststrItemName)
        {
            // Stays -1 when validation fails or any exception occurs; otherwise it carries the
            // data store manager's own result.
            int intResult = -1;

            try
            {
                // Null user or domain names make Trim throw, which is caught below and returns -1.
                m_objLogger.Trace("Entering CFPLModule::StoreToKS()");

                // initialise the variables 
                CDataStoreManager objKSMgr = null;
                // trim the data
                strUserName = strUserName.Trim();
                strDomainName = strDomainName.Trim();

                // validate User name and Domain Name 
                if (ValidityChecker.IsValid(strUserName, strDomainName))
                {
                    objKSMgr = new CDataStoreManager();
                    // The item list is passed through unchanged; no null or empty check is made
                    // here.
                    intResult = objKSMgr.StoreToKS(strUserName, strDomainName, lststrItemName);

                }
            }

            catch (InvalidOperationException ex)
            {
                // Both catch blocks do the same thing, so every failure is reported to the caller
                // as -1.
                intResult = -1;
                // log the exception message
                m_objLogger.Trace("Exception Occured in CFPLModule::StoreToKS():", ex.Message);
            }

            catch (Exception ex)
            {
                intResult = -1;
                // log the exception message
                m_objLogger.Trace("Exception Occured in CFPLModule::StoreToKS():", ex.Message);
            }

            finally
            {
                // Runs on every path, including after exceptions, so each entry trace is paired
                // with an exit trace.
                m_objLogger.Trace("Exiting CFPLModule::StoreToKS() With intResult =", intResult.ToString());
            }

            return intResult;
        }
        /// <summary>
        /// This function is called when user trying to Unlock  the locked items.
        /// </summary>
        /// <param name="strUserName">Logged In User name</param>
        /// <param name="strDomainName">Domain Name</param>
        /// <param name="lststrItemName">Unlock file items</param>
        /// <returns>Returns 1 if the unlock operation was started, otherwise -1</returns>
        public int UnLockItem(string strUserName, string strDomainName, List<string> lststrItemName)
        {
            // -1 on invalid names, exceptions or an unlock that could not start, 1 as soon as the
            // unlock operation has been started.
            int intResult = -1;

            try
            {
                m_objLogger.Trace("Entering CFPLModule::UnLockItem()");

                // initialise the variables 
                CFPLManager objFPLMgr = null;
                // trim the data
                strUserName = strUserName.Trim();
                strDomainName = strDomainName.Trim();

                // validate User name and Domain Name 
                if (ValidityChecker.IsValid(strUserName, strDomainName))
                {
                    objFPLMgr = new CFPLManager(strUserName, strDomainName);
                    // Only the start of the unlock is awaited here; later failures are not
                    // reflected in the returned value.
                    if (objFPLMgr.StartUnlockOperation(lststrItemName))
                    {
                        intResult = 1;
                    }

                }
            }

            catch (InvalidOperationException ex)
            {
                intResult = -1;
                // log the exception message
                m_objLogger.Trace("Exception Occured in CFPLModule::UnLockItem():", ex.Message);
            }

            catch (Exception ex)
            {
                intResult = -1;
                // log the exception message
                m_objLogger.Trace("Exception Occured in CFPLModule::UnLockItem():", ex.Message);
            }

            finally
            {
                m_objLogger.Trace("Exiting CFPLModule::UnLockItem() With intResult =", intResult.ToString());
            }

            return intResult;
        }


        /// <summary>
        /// Use this function to get locked of user.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <param name="strDomainName"></param>
        /// <param name="lststrLockedItems_out">values to be returned</param>
        public int GetLockedItemsForUser(string strUserName, string strDomainName, out List<string> lststrLockedItems_out)
        {
            // Returns 1 only when the lookup succeeds and at least one item is found; an empty
            // list still yields -1.
            int intResult = -1;
            //Initialise out ref param
            //Initialise
            lststrLockedItems_out = null;
            // Set before the try block so the out parameter is assigned on every path, including
            // exceptions.
            try
            {
                m_objLogger.Trace("Entering CFPLModule::GetLockedItemsForUser()");

                // initialise the variables 
                CDataStoreManager objKSMgr = null;
                // trim the data
                strUserName = strUserName.Trim();
                strDomainName = strDomainName.Trim();

                // validate User name and Domain Name 
                if (ValidityChecker.IsValid(strUserName, strDomainName))
                {
                    objKSMgr = new CDataStoreManager();
                    // Count is read only after GetUserLockedItems returns true; the list may still
                    // be non-null on a -1 result when it is empty.
                    if (objKSMgr.GetUserLockedItems(strUserName, strDomainName, out lststrLockedItems_out) && lststrLockedItems_out.Count > 0)
                    {
                        intResult = 1;

                    }
                }
            }

            catch (InvalidOperationException ex)
            {
                intResult = -1;
                // log the exception message
                m_objLogger.Trace("Exception Occured in CFPLModule::GetLockedItemsForUser():", ex.Message);
            }

            catch (Exception ex)
            {
                intResult = -1;
                // log the exception message
                m_objLogger.Trace("Exception Occured in CFPLModule::GetLockedItemsForUser():", ex.Message);
            }

            finally
            {
                m_objLogger.Trace("Exiting CFPLModule::GetLockedItemsForUser() With intResult =", intResult.ToString());
            }

            return intResult;
        }
        #endregion
    }
}
