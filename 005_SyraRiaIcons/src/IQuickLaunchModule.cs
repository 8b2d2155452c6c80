using System;
using System.Collections.Generic;

using SyraRia.Icons;
using SyraRia.TBAUtilities;

namespace SyraRia.Icons
{
    //
    // Summary:
    //     The QuickLaunchType define as Internal/NA/FA.
    public enum eQLIconType
    {
        //
        // Summary:
        //     No QuickLaunch Icon Exist
        QLIcon_None,
        //
        // Summary:
        //     Internal DataBase
        QLIcon_Internal_DataBase,
        //
        // Summary:
        //     External DataBase
        QLIcon_External_DataBase,
        //
        // Summary:
        //     External Without DataBase
        QLIcon_External_NoDataBase
    }

    /// <summary>
    /// Selects which icon store a per-user call works on: websites, applications, custom OEM data
    /// or actions.
    /// </summary>
    public enum eQLIconDataBaseType
    {
        QLIcon_DataBase_None,
        QLIcon_DataBase_Website,        
        QLIcon_DataBase_Application,
        QLIcon_DataBase_CustomOEM,
        QLIcon_DataBase_Action
    }

    /// <summary>
    /// This module is a quick launch icon store database. 
    /// It support system default databse and oem control user data by icon database.
    /// </summary>
    public interface IQuickLaunchModule
    {


        /// <summary>
        /// To Get QL Icon for User
        /// </summary>
        /// <param name="strUserName">User Name</param>
        /// <param name="strDomainName">Domain Name</param>
        /// <param name="QLIconDBType">QL Icon DataBase Type</param>
        /// <param name="lstIconItems_out"> List of QL Icons</param>
        bool GetQLIconForUser(string strUserName, string strDomainName,
                              eQLIconDataBaseType QLIconDBType,
                              out List<QLIcon> lstIconItems_out);

        /// <summary>
        /// To Add QL Icon for a Particular User
        /// </summary>
        /// <param name="strUserName"> User Name</param>
        /// <param name="strDomainName">Domain Name</param>
        /// <param name="QLIconDBType">QL Icon DataBase Type</param>
        /// <param name="lstIconItems_out">List of QL Icons</param>
        bool AddQLIconForUser(string strUserName, string strDomainName,
                              eQLIconDataBaseType QLIconDBType,
                              List<QLIcon> lstIconItems_out);
        /// <summary>
        /// To Know whether a QL Icon exist for a particular User
        /// </summary>
        /// <param name="strUserName">User Name</param>
        /// <param name="strDomainName">Domain Name</param>
        /// <param name="QLIconDBType">QL Icon DataBase Type</param>
        /// <param name="strQLIconUri">QL Icon Uri</param>
        bool IsQLIconExistForUser(string strUserName, string strDomainName,
                                  eQLIconDataBaseType QLIconDBType,
                                  string strQLIconUri);
        /// <summary>
        /// To Remove a QL Icon of a particular User
        /// </summary>
        /// <param name="strUserName">User Name</param>
        /// <param name="strDomainName">Domain Name</param>
        /// <param name="QLIconDBType">QL Icon DataBase Type</param>
        /// <param name="strQLIconUri">QL Icon Uri</param>
        bool RemoveQLIconForUser(string strUserName, string strDomainName,
                                 eQLIconDataBaseType QLIconDBType,
                                 string strQLIconUri, out QLIcon objImage);

        bool IsQLIconExistInDataStore(eQLIconDataBaseType QLIconDBType,
                                 string strQLIconUri);
        
       
        /// <summary>
        /// The QLData calls work on entries tied to a finger; these overloads return all of a
        /// user's entries or only one finger's.
        /// </summary>
        bool GetQLDataForUser(string strUserName, string strDomainName, out List<QLData> objlstQLData);

        bool GetQLDataForUser(string strUserName, string strDomainName,
                                    SyraRia.OAE.Domain.eFingerType intFingerId,
                                    out List<QLData> objlstQLData);

        /// <summary>
        /// Moves the entry with the given address from the source finger to the destination finger.
        /// </summary>
        bool UpdateQLDataForUser(string strUserName, string strDomainName,
                                        string strQLDataUri,
                                        SyraRia.OAE.Domain.eFingerType objSrcFingerType,
                                        SyraRia.OAE.Domain.eFingerType objDestFingerType);

        /// <summary>
        /// The overloads remove one entry, every entry on one finger, the entries on several
        /// fingers (returning the removed ones), or every entry the user has.
        /// </summary>
        bool RemoveQLDataForUser(string strUserName, string strDomainName, QLData objQLData);
        bool RemoveQLDataForUser(string strUserName, string strDomainName, SyraRia.OAE.Domain.eFingerType intFingerId);
        bool RemoveQLDataForUser(string strUserName, string strDomainName, 
                                    List<SyraRia.OAE.Domain.eFingerType> objlstFingerId,
                                    out List<QLData> objlstQLData);

        bool RemoveQLDataForUser(string strUserName, string strDomainName);

        bool AddQLDataForUser(string strUserName, string strDomainName, QLData objQLData);

        /// <summary>
        /// Converts between an icon and a finger-bound entry. The reverse conversion returns the
        /// finger and store type through out parameters.
        /// </summary>
        QLData ConvertQLIcon2QLData(QLIcon objQLIcon, SyraRia.OAE.Domain.eFingerType intFingerID, eQLIconDataBaseType QLIconDBType);

        QLIcon ConvertQLData2QLIcon(QLData objQLData, out SyraRia.OAE.Domain.eFingerType intFingerID, out eQLIconDataBaseType QLIconDBType);

        /// <summary>
        /// To Remove a List of QL Icons of a particular User
        /// </summary>
        /// <param name="strUserName">User Name</param>
        /// <param name="strDomainName">Domain Name</param>
        /// <param name="objlstFingerId">List of Finger Ids</param>
        bool RemoveQLData2QLIcon(string strUserName, string strDomainName, List<SyraRia.OAE.Domain.eFingerType> objlstFingerId);

        /// <summary>
        /// To Add the QL Image
        /// </summary>
        /// <param name="objQLImage">QL Image</param>
        bool AddQLImage(QLImage objQLImage);

        /// <summary>
        /// To Remove QL Image
        /// </summary>
        /// <param name="strQLImageUri">QL Image Uri</param>
        bool RemoveQLImage(string strQLImageUri, out QLImage objQLImage);

        /// <summary>
        /// To Know whether the QL Image exists in the Image List or not
        /// </summary>
        /// <param name="strQLImageUri">QL Image Uri</param>
        bool IsQLImageExist(string strQLImageUri);

        /// <summary>
        /// To Get the QL Image for a particlar Image Uri
        /// </summary>
        /// <param name="strQLImageUri">QL Image Uri</param>
        bool GetQLImage(string strQLImageUri, out QLImage objQLImage);

        /// <summary>
        /// To Update the QL Image
        /// </summary>
        /// <param name="strQLImageUri">QL Image Uri</param>
        /// <param name="objQLImage">QL Image</param>
        bool UpdateQLImage(string strQLImageUri, QLImage objQLImage);

        /// <summary>
        /// To Set the QL Image finger Prints
        /// </summary>
        /// <param name="lstQLImage">List of QL Images</param>
        bool SetQLImageList(List<QLImage> lstQLImage);

        /// <summary>
        /// To Get the List of QL Image FingerPrints
        /// </summary>
        bool GetQLImageList(out List<QLImage> lstQLImage);

        /// <summary>
        /// bIsExisted tells whether the image was found, apart from whether the call succeeded; the
        /// image data is returned as raw bytes.
        /// </summary>
        bool ExtractDataFromQLImage(string strQLImageUri, out bool bIsExisted, out byte[] byQLImageData);

        bool ExtractDataFromAppPath(string strAppPath, out byte[] byAppData);
    }   // IQuickLaunchModule Interface    
}
