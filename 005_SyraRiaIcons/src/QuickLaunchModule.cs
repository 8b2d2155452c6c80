/*
 * Entry point that forwards icon, per-finger item and image requests to three persistence
 * managers, each reached through its own GetInstance. Calls that pass a user and domain to a
 * manager are made only when both names are non-empty. The wrapped methods log entry and exit when
 * a logger exists, and they turn any exception into a logged false result, so callers see only a
 * bool and whatever out values were set before the failure. The conversion section copies fields
 * between QLIcon and QLData. RemoveQLData2QLIcon chains these steps: it takes items off fingers,
 * stores each one as an icon, and puts an item back when that store fails. The image methods pass
 * straight through, and the extraction methods return icon pictures as PNG bytes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using SyraRia.OAE.Domain;
using Microsoft.Win32.SafeHandles;
using System.Drawing;
using System.Drawing.Imaging;
using SyraRia.TBAUtilities;
using NLog;

namespace SyraRia.Icons
{
    public class QuickLaunchModule : IQuickLaunchModule
    {
        /// <summary>
        /// True only when both names are neither null nor empty, so a whitespace-only name still
        /// passes. Comparing a null string with "" does not throw, so the order of the checks does
        /// not matter.
        /// </summary>
        protected static bool IsValid(string strUserName, string strDomainName)
        {
            bool bRet = false;

            if ((strUserName != "") &&
                (strUserName != null) &&
                (strDomainName != "") &&
                (strDomainName != null))
            {
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Lazily created by GetInstance, then returned on every later call.
        /// </summary>
        private static QuickLaunchModule m_objQuickLaunchModuleInstance = null;
       

        /// <summary>
        /// Shared by all calls. It stays null when NLog fails to create it, which is why every log
        /// call first checks it for null.
        /// </summary>
        private static NLog.Logger m_objLogger = null;
        /// <summary>
        /// Private, so the only way to obtain an instance is GetInstance.
        /// </summary>
        private QuickLaunchModule()
        {

            try
            {                
                m_objLogger = NLog.LogManager.GetLogger("SyraRia.Icons.Log");
            }
            catch (Exception)
            {
                m_objLogger = null;
            }
        }

        /// <summary>
        /// Creates the instance on the first call and then returns that same object. If creation
        /// throws, the empty catch lets the method return null.
        /// </summary>
        public static QuickLaunchModule GetInstance()

        {
            try
            {
                if (m_objQuickLaunchModuleInstance == null)
                {
                    m_objQuickLaunchModuleInstance = new QuickLaunchModule();
                }
            }
            catch (Exception)
            {

            }
            return m_objQuickLaunchModuleInstance;
        }

        #region QuickLaunch Icon Section

        public bool GetQLIconForUser(
                 string strUserName,
                 string strDomainName,
                 eQLIconDataBaseType QLIconDBType,
                 out List<QLIcon> lstIconItems_out
                )
        {
            bool bRet = false;
            // Starts as an empty list so the caller gets a non-null value even when the names are
            // invalid. The persistence manager replaces it when it is called.
            lstIconItems_out = new List<QLIcon>();
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering GetQLIconForUser()");
                }
                if (IsValid(strUserName, strDomainName))
                {
                    bRet = QLIconPersistenceManager.GetInstance().GetQLIconForUser(strUserName, strDomainName, QLIconDBType, out lstIconItems_out);
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in GetQLIconForUser(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting GetQLIconForUser() With bRet = " + bRet.ToString());
                }
            }
            return bRet;
        }

        /// <summary>
        /// Despite its name, lstIconItems_out is an input list that is handed to the store.
        /// </summary>
        public bool AddQLIconForUser(
                 string strUserName,
                 string strDomainName,
                 eQLIconDataBaseType QLIconDBType,
                 List<QLIcon> lstIconItems_out)
        {
            bool bRet = false;
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering AddQLIconForUser()");
                }
                if (IsValid(strUserName, strDomainName))
                {
                    bRet = QLIconPersistenceManager.GetInstance().AddQLIconForUser(strUserName,
                                          strDomainName,
                                         QLIconDBType,
                                          lstIconItems_out);
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in AddQLIconForUser(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting AddQLIconForUser() With bRet = " + bRet.ToString());
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns false both when the icon is absent and when the names are invalid or the store
        /// throws, so callers cannot tell these cases apart.
        /// </summary>
        public bool IsQLIconExistForUser(
                string strUserName,
                string strDomainName,
                eQLIconDataBaseType QLIconDBType,
                string strQLIconUri)
        {

            bool bRet = false;
            
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering IsQLIconExistForUser()");
                }
                if (IsValid(strUserName, strDomainName))
                {
                    bRet = QLIconPersistenceManager.GetInstance().IsQLIconExistForUser(strUserName, strDomainName, QLIconDBType, strQLIconUri);
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in IsQLIconExistForUser(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting IsQLIconExistForUser() With bRet = " + bRet.ToString());
                }
            }

            return bRet;
        }

        public bool RemoveQLIconForUser(
                 string strUserName,
                 string strDomainName,
                 eQLIconDataBaseType QLIconDBType,
                 string strQLIconUri,
                 out QLIcon objImage)
        {
            bool bRet = false;
            // A fresh empty QLIcon is returned when the names are invalid. Otherwise the store's
            // out value replaces it.
            objImage = new QLIcon();
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering RemoveQLIconForUser()");
                }
                if (IsValid(strUserName, strDomainName))
                {
                    bRet = QLIconPersistenceManager.GetInstance().RemoveQLIconForUser(strUserName,
                                          strDomainName,
                                          QLIconDBType,
                                          strQLIconUri, out objImage);
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in RemoveQLIconForUser(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting RemoveQLIconForUser() With bRet = " + bRet.ToString());
                }
            }

            return bRet;
        }

        /// <summary>
        /// Not scoped to a user, so no name check is made and the URI and data-base type go
        /// straight to the store.
        /// </summary>
        public bool IsQLIconExistInDataStore(
                eQLIconDataBaseType QLIconDBType,
                string strQLIconUri)
        {

            bool bRet = false;

            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering IsQLIconExistInDataStore()");
                }
                
                    bRet = QLIconPersistenceManager.GetInstance().IsQLIconExistInDataStore(QLIconDBType, strQLIconUri);
                
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in IsQLIconExistInDataStore(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting IsQLIconExistInDataStore() With bRet = " + bRet.ToString());
                }
            }

            return bRet;
        }

        #endregion

        #region QLData Secion

        public bool GetQLDataForUser(
                 string strUserName,
                 string strDomainName,
                 out List<QLData> objlstQLData)
        {
            bool bRet = false;
            objlstQLData = new List<QLData>();
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering GetQLDataForUser(string,string,out List<QLData>)");
                }
                if (IsValid(strUserName, strDomainName))
                {
                    // The result is the store's own bool, unlike the Remove and Add item methods
                    // below.
                    bRet = QLDSPersistenceManager.GetInstance().GetQLData(
                        strUserName,
                        strDomainName,
                        out objlstQLData);
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in GetQLDataForUser(string,string,out List<QLData>): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting GetQLDataForUser(string,string,out List<QLData>)");
                }
            }
            return bRet;
        }

        /// <summary>
        /// Same as the overload above, but restricted by the store to one finger type.
        /// </summary>
        public bool GetQLDataForUser(
                 string strUserName,
                 string strDomainName,
                eFingerType intFingerId,
                 out List<QLData> objlstQLData)
        {
            bool bRet = false;
            objlstQLData = new List<QLData>();
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering GetQLDataForUser(string,string,eFingerType,out List<QLData>)");
                }
                if (IsValid(strUserName, strDomainName))
                {
                    bRet = QLDSPersistenceManager.GetInstance().GetQLData(
                        strUserName,
                        strDomainName,
                        intFingerId,
                        out objlstQLData);
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in GetQLDataForUser(string,string,eFingerType,out List<QLData>): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting GetQLDataForUser(string,string,eFingerType,out List<QLData>)");
                }
            }
            return bRet;
        }
        public bool UpdateQLDataForUser(
                 string strUserName,
                 string strDomainName,
                 string strQLDataUri,
                 eFingerType objSrcFingerType,
                 eFingerType objDestFingerType)
        {
            bool bRet = false;
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering UpdateQLDataForUser(string,string,string,eFingerType,eFingerType)");
                }
                if (IsValid(strUserName, strDomainName))
                {
                    // Passes the URI with a source and a destination finger type, and returns the
                    // store's result.
                    bRet = QLDSPersistenceManager.GetInstance().UpdateQLData(
                        strUserName,
                        strDomainName,
                        strQLDataUri,
                        objSrcFingerType,
                        objDestFingerType);
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in UpdateQLDataForUser(string,string,string,eFingerType,eFingerType): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting UpdateQLDataForUser(string,string,string,eFingerType,eFingerType)");
                }
            }
            return bRet;
        }

        public bool RemoveQLDataForUser(
                    string strUserName,
                    string strDomainName,
                    QLData objQLData)
        {
            bool bRet = false;
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering RemoveQLDataForUser(string,string,QLData)");
                }
                if (IsValid(strUserName, strDomainName))
                {
                    // The store's return value is not read, so true means only that the names were
                    // valid and no exception was raised.
                    QLDSPersistenceManager.GetInstance().RemoveQLData(strUserName, strDomainName, objQLData);
                    bRet = true;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in RemoveQLDataForUser(string,string,QLData): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting RemoveQLDataForUser(string,string,QLData)");
                }
            }
            return bRet;
        }

        public bool RemoveQLDataForUser(
                    string strUserName,
                    string strDomainName,
                    eFingerType intFingerId)
        {
            bool bRet = false;
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering RemoveQLDataForUser(string,string,eFingerType)");
                }
                if (IsValid(strUserName, strDomainName))
                {
                    // As with the overload above, true does not show whether any item with this
                    // finger type was actually removed.
                    QLDSPersistenceManager.GetInstance().RemoveQLData(strUserName, strDomainName, intFingerId);
                    bRet = true;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in RemoveQLDataForUser(string,string,eFingerType): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting RemoveQLDataForUser(string,string,eFingerType)");
                }
            }
            return bRet;
        }

        public bool RemoveQLDataForUser(
                    string strUserName,
                    string strDomainName,
                    List<eFingerType> objlstFingerId,
                    out List<QLData> objlstQLData)
        {
            bool bRet = false;
            // Starts as null, not as an empty list, so when the names are invalid the caller
            // receives null.
            objlstQLData = null;
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering RemoveQLDataForUser(string,string,List<eFingerType>,out List<QLData>)");
                }
                if (IsValid(strUserName, strDomainName))
                {
                    // The removed items come back through objlstQLData. This is what
                    // RemoveQLData2QLIcon uses to move them into icon storage.
                    QLDSPersistenceManager.GetInstance().RemoveQLData(strUserName, strDomainName, objlstFingerId, out objlstQLData);
                    bRet = true;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in RemoveQLDataForUser(string,string,List<eFingerType>,out List<QLData>): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting RemoveQLDataForUser(string,string,List<eFingerType>,out List<QLData>)");
                }
            }
            return bRet;
        }

        public bool RemoveQLDataForUser(
                    string strUserName,
                    string strDomainName)
        {
            bool bRet = false;
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering RemoveQLDataForUser(string,string)");
                }
                if (IsValid(strUserName, strDomainName))
                {
                    // Asks the store to drop every item for the user, and reports true whenever no
                    // exception occurs.
                    QLDSPersistenceManager.GetInstance().RemoveQLData(strUserName, strDomainName);
                    bRet = true;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in RemoveQLDataForUser(string,string): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting RemoveQLDataForUser(string,string)");
                }
            }
            return bRet;
        }

        public bool AddQLDataForUser(
                     string strUserName,
                     string strDomainName,
                     QLData objQLData)
        {
            bool bRet = false;
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering AddQLDataForUser(string,string,QLData)");
                }
                if (IsValid(strUserName, strDomainName))
                {
                    // Reports true once the store call returns, whatever the store did with a
                    // duplicate item.
                    QLDSPersistenceManager.GetInstance().AddQLData(strUserName, strDomainName, objQLData);
                    bRet = true;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in AddQLDataForUser(string,string,QLData): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting AddQLDataForUser(string,string,QLData)");
                }
            }
            return bRet;
        }

        public bool IsQLDataExistInDataStore(
               string strQLDataUri)
        {
            bool bRet = false;
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering IsQLDataExistInDataStore()");
                }
                
                    // Store-wide lookup by URI with no user scope, so no name check is made.
                    bRet = QLDSPersistenceManager.GetInstance().IsQLDataExistInDataStore(strQLDataUri);
                
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in IsQLDataExistInDataStore(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting IsQLDataExistInDataStore() With bRet = " + bRet.ToString());
                }
            }
            return bRet;
        }

        /// <summary>
        /// Has no logging or exception handling, so any exception from the store reaches the
        /// caller.
        /// </summary>
        public List<QLData> ConvertQLDataFingerType(List<QLData> objlstQLDatas)
        {            
            return QLDSPersistenceManager.GetInstance().ConvertQLDataFingerType(objlstQLDatas);
        }

        #endregion

        #region QLIcon & QLData Cross Conversion Section

        /// <summary>
        /// Copies the five QLIcon fields and then sets the finger and data-base types. A null
        /// objQLIcon throws on the first copy, and the method then returns a default QLData after
        /// logging the error.
        /// </summary>
        public QLData ConvertQLIcon2QLData(QLIcon objQLIcon, eFingerType intFingerID, eQLIconDataBaseType QLIconDBType)
        {
            QLData objQLData = new QLData();
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering ConvertQLIcon2QLData()");
                }
                objQLData.QLIconType = objQLIcon.QLIconType;
                objQLData.QLIconUri = objQLIcon.QLIconUri;
                objQLData.QLIconTip = objQLIcon.QLIconTip;
                objQLData.QLIconLaunchPath = objQLIcon.QLIconLaunchPath;
                objQLData.QLIconIsNeedSSO = objQLIcon.QLIconIsNeedSSO;
                objQLData.QLDataFingerType = intFingerID;
                objQLData.QLDataBaseType = QLIconDBType;
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in ConvertQLIcon2QLData(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting ConvertQLIcon2QLData()");
                }
            }
            return objQLData;
        }

        public QLIcon ConvertQLData2QLIcon(QLData objQLData, out eFingerType intFingerID, out eQLIconDataBaseType QLIconDBType)
        {
            QLIcon objQLIcon = new QLIcon();
            // The out values get defaults before the try block so they are assigned even if
            // copying throws.
            intFingerID = default(eFingerType);
            QLIconDBType = eQLIconDataBaseType.QLIcon_DataBase_None;
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering ConvertQLData2QLIcon()");
                }
                // This direction drops the finger and data-base types from the icon and hands them
                // back through the out parameters instead.
                objQLIcon.QLIconType = objQLData.QLIconType;
                objQLIcon.QLIconUri = objQLData.QLIconUri;
                objQLIcon.QLIconTip = objQLData.QLIconTip;
                objQLIcon.QLIconLaunchPath = objQLData.QLIconLaunchPath;
                objQLIcon.QLIconIsNeedSSO = objQLData.QLIconIsNeedSSO;
                intFingerID = objQLData.QLDataFingerType;
                QLIconDBType = objQLData.QLDataBaseType;
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in ConvertQLData2QLIcon(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting ConvertQLData2QLIcon()");
                }
            }
            return objQLIcon;
        }

        public bool RemoveQLData2QLIcon(string strUserName, string strDomainName, List<eFingerType> objlstFingerId)
        {
            bool bRet = false;

            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering RemoveQLData2QLIcon()");
                }
                List<QLData> objQLDataList = new List<QLData>();
                // Items are taken off their fingers before any icon is stored. Until an item is
                // added as an icon or put back, it exists only in this local list. The bool
                // returned by the removal is not read.
                RemoveQLDataForUser(strUserName, strDomainName, objlstFingerId, out objQLDataList);
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("QLData Count: " + objQLDataList.Count.ToString());
                }
                // When no item was removed, the result stays false. Example: fingers that hold no
                // items give false.
                if (objQLDataList.Count > 0)
                {
                    List<QLIcon> objQLIconList=null;
                    QLIcon objQLIcon=null;
                    eFingerType objFinderType=default(eFingerType);
                    eQLIconDataBaseType objQLIconDBType=eQLIconDataBaseType.QLIcon_DataBase_None;
                    // The result is true unless an item fails to be stored as an icon.
                    bRet = true;
                    // Example: three items, where the second can be neither added nor found as an
                    // icon. The first and third become icons, the second returns to its finger,
                    // and the result is false.
                    foreach (QLData objQLData in objQLDataList)
                    {
                        objFinderType=default(eFingerType);
                        objQLIconDBType=eQLIconDataBaseType.QLIcon_DataBase_None;
                        // The icon keeps the data-base type its item carried, which selects the
                        // icon store it is added to.
                        objQLIcon=ConvertQLData2QLIcon(objQLData, out objFinderType, out objQLIconDBType);
                        // A new one-element list for each item lets each icon succeed or fail on
                        // its own.
                        objQLIconList = new List<QLIcon>();
                        objQLIconList.Add(objQLIcon);
                        // An add refused because the icon already exists is not a failure.
                        if (!AddQLIconForUser(strUserName, strDomainName,objQLIconDBType, objQLIconList)
                            && !IsQLIconExistForUser(strUserName, strDomainName, objQLIconDBType, objQLIcon.QLIconUri))
                        {
                            // Put the item back on its finger so it is not lost, and report
                            // that not every item was stored again as an icon.
                            AddQLDataForUser(strUserName, strDomainName, objQLData);
                            bRet = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in RemoveQLData2QLIcon(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting RemoveQLData2QLIcon()");
                }
            }
            return bRet;
        }
        #endregion

        #region Image Secion

        /// <summary>
        /// The image methods forward directly to QLImagePersistenceManager with no logging or
        /// catch, so exceptions reach the caller.
        /// </summary>
        public bool AddQLImage(QLImage objQLImage)
        {            
            return QLImagePersistenceManager.GetInstance().AddQLImage(objQLImage);
        }

        public bool RemoveQLImage(string strQLImageUri, out QLImage objQLImage)
        {            
            return QLImagePersistenceManager.GetInstance().RemoveQLImage(strQLImageUri, out objQLImage);
        }

        public bool IsQLImageExist(string strQLImageUri)
        {            
            return QLImagePersistenceManager.GetInstance().IsQLImageExist(strQLImageUri);
        }

        public bool GetQLImage(string strQLImageUri, out QLImage objQLImage)
        {            
            return QLImagePersistenceManager.GetInstance().GetQLImage(strQLImageUri, out objQLImage);
        }

        public bool GetQLImageList(out List<QLImage> lstQLImage)
        {            
            return QLImagePersistenceManager.GetInstance().GetQLImageList(out lstQLImage);
        }

        public bool SetQLImageList(List<QLImage> lstQLImage)
        {            
            return QLImagePersistenceManager.GetInstance().SetQLImageList(lstQLImage);
        }

        public bool UpdateQLImage(string strQLImageUri, QLImage objQLImage)
        {            
            return QLImagePersistenceManager.GetInstance().UpdateQLImage(strQLImageUri,objQLImage);
        }

        #endregion

        #region  Image Extract From Caller
       

        /// <summary>
        /// Returns the stored image bytes when an image exists for the URI. Otherwise it returns
        /// the icon associated with iexplore.exe under the Program Files folder, encoded as PNG.
        /// bIsExisted tells the caller which case applied.
        /// </summary>
        public bool ExtractDataFromQLImage(
                     string strQLImageUri,
                     out bool bIsExisted,
                     out byte[] byQLImageData)
        {
            bool bRet = false;
            byQLImageData = null;
            bIsExisted = false;
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Enter ExtractDataFromQLImage()");
                }
                QLImage objQLImage = null;
                // The bool from GetQLImage is not read, and only IsQLImageExist on the returned
                // object picks the branch. If the object comes back null, the dereference throws
                // and the method returns false.
                GetQLImage(strQLImageUri, out objQLImage);
                if (objQLImage.IsQLImageExist)
                {
                    bIsExisted = true;
                    byQLImageData=objQLImage.QLImageData;
                }
                else
                {
                    bIsExisted = false;
                    string strDrive = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);                    
                    strDrive = strDrive + "\\" + "Internet Explorer" + "\\" + "iexplore.exe";
                    // When the fallback file is missing, byQLImageData stays null, yet the method
                    // still returns true.
                    if (File.Exists(strDrive))
                    {
                        Icon appIcon = Icon.ExtractAssociatedIcon(strDrive);
                        Bitmap bitmap = appIcon.ToBitmap();
                        MemoryStream ms = new MemoryStream();
                        // Encodes the bitmap as PNG, and ToArray copies the written bytes out of
                        // the stream.
                        bitmap.Save(ms, ImageFormat.Png);
                        byQLImageData = ms.ToArray();
                    }
                }
                // True whenever no exception occurred, whether the bytes came from the store, from
                // the fallback icon, or are null.
                bRet = true;
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in ExtractDataFromQLImage(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting ExtractDataFromQLImage() With bRet = " + bRet.ToString());
                }
            }
            return bRet;
        }

        /// <summary>
        /// Turns a file path, a drive root or a directory into PNG icon bytes. Any other path
        /// returns false with null bytes.
        /// </summary>
        public bool ExtractDataFromAppPath(
                     string strAppPath,
                     out byte[] byAppData)
        {
            bool bRet = false;
            byAppData = null;

            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Enter ExtractDataFromAppPath()");
                }
                System.Drawing.Icon appIcon = null;
                // Drive roots are compared ignoring case. For example "c:\" matches the root
                // "C:\", but "C:" without the backslash does not.
                string[] logicalDrives = System.IO.Directory.GetLogicalDrives();
                bool bDevice = false;
                foreach (string strDrives in logicalDrives)
                {
                    if (strDrives.ToLower() == strAppPath.ToLower())
                    {
                        bDevice = true;
                        break;
                    }
                }
                // Files and drive roots both take the file-icon route, which is given the path
                // itself, the default size value and false.
                if ((File.Exists(strAppPath))||(bDevice))
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("File Exists");
                    }
                    appIcon = ExtractIconUtilities.GetFileIcon(strAppPath, default(ExtractIconUtilities.IconSize), false);
                    bRet = true;
                }
                // Used only when the path is neither a file nor a drive root. It asks for the
                // default folder icon, which does not depend on the path.
                if (!bRet && (Directory.Exists(strAppPath)))
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Directory Exists");
                    }
                    appIcon = ExtractIconUtilities.GetFolderIcon(default(ExtractIconUtilities.IconSize), default(ExtractIconUtilities.FolderType));
                    bRet = true;
                }
                if (bRet)
                {
                    // Cleared before encoding, so a failure in ToBitmap or Save leaves the result
                    // false. Example: "C:\" gives the file-icon route and then PNG bytes with
                    // true. A path that does not exist skips both routes and returns false.
                    bRet = false;
                    Bitmap bitmap = appIcon.ToBitmap();
                    MemoryStream ms = new MemoryStream();
                    bitmap.Save(ms, ImageFormat.Png);
                    byAppData = ms.ToArray();
                    bRet = true;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in ExtractDataFromAppPath(): " + ex.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting ExtractDataFromAppPath() With bRet = " + bRet.ToString());
                }
            }
            return bRet;
        }

        #endregion
    }
}
