using System;
using System.IO;
using System.Security.Principal;
using System.Collections.Generic;
using SyraRia.FPL;

using TSLogAdapter;

namespace SyraRia.FPLGUIController
{
    public class CFPLGUIController
    {
        private static TSLogNet m_objLogger = new TSLogNet("SyraRiaFPLGUIController");

        /// <summary>
	    /// Main entry point for this application to handle GUI operations like 
        /// 'Lock' 'Unlock' 'StoreToKS' 'UnlockAll' from 'Security Bar' Context Menu
        /// and 'Back Door' step up 
	    /// </summary>
	    /// <param name="lststrArguments">. This parameter contains operation switch 
        /// and Selected FileNames / Folder Names
        /// Example: 1?<Selected FileNames / Folder Names> => Lock 
        ///          2?<Selected FileNames / Folder Names> => Unlock
        ///          5?<> => UnlockAll
        ///          6?<> => Unlock Locked File/Folder with Options
        ///          <File Name> => Steup in Back Door
        ///</param>
        [STAThreadAttribute]
        static void Main(string[] lststrArguments)
        {
            // Get the UserName and DomainName.
            string strLoginUserName = Environment.UserName;
            string strUserDomainName = Environment.UserDomainName;
            
            List<string> lststrPassedItems = null;
            string strOperation = "";
            try
            {
                m_objLogger.Trace("Entering FPLGUIController()");
                // With no arguments, nothing is done beyond the entry and exit trace lines.
                if (lststrArguments.Length > 0)//No Arguments are passed in case of Back Door Setup
                {
                    foreach (string strArgument in lststrArguments)
                    {
                       m_objLogger.Trace(strArgument);
                    }
                    
					// Only the first argument is checked for an operation code. Any later
					// arguments are traced but otherwise ignored.
					if (lststrArguments[0].StartsWith("1?"))//Lock
                    {
						//When SecurityBar allowed without login, 
						//folder Encrypt/Decrypt options are not working, 
						//so do not allow these operations.
					}
                    else if (lststrArguments[0].StartsWith("2?"))//UnLock
                    {
                        // strOperation is filled here but never read afterward. Only the item list
                        // is passed on.
                        Parser(lststrArguments[0], out lststrPassedItems, out strOperation);
						CFPLModule.GetInstance().UnLockItem(strLoginUserName, strUserDomainName, lststrPassedItems);
                        
                    }
                    else if(lststrArguments[0].StartsWith("5?"))//UnlockAll
                    {
                        //First unlock all locked items for this user.
                        CFPLModule.GetInstance().GetLockedItemsForUser(strLoginUserName, strUserDomainName, out lststrPassedItems);
                        CFPLModule.GetInstance().UnLockItem(strLoginUserName, strUserDomainName, lststrPassedItems);

                        //After unlock, store all unlocked items for this user to KS.
                        //These items will be encrypted by FPL, on SecurityBar Exit.
                        List<string> lststrOrgFileNames = new List<string>();
                        string strSourceFilePath = "";

                        // The same list that UnLockItem was given is read again here. Each entry
                        // is expected to still carry its protection extension, and only the paths
                        // that exist as files after unlock are queued. Folders and missing files
                        // are skipped.
                        foreach (string strItem in lststrPassedItems)
                        {
                            strSourceFilePath = GetOriginalFilePath(strItem);

                            if (System.IO.File.Exists(strSourceFilePath))
                            {
                                lststrOrgFileNames.Add(strSourceFilePath);
                            }
                        }
                        // StoreToKS is called even when nothing was found, in which case it gets
                        // an empty list.
                        CFPLModule.GetInstance().StoreToKS(strLoginUserName, strUserDomainName, lststrOrgFileNames);
                    }
                    else if (lststrArguments[0].StartsWith("6?"))//Unlock Locked File/Folder with Options
                    {
                        //First unlock all locked items for this user.
                        CFPLModule.GetInstance().GetLockedItemsForUser(strLoginUserName, strUserDomainName, out lststrPassedItems);
                        CFPLModule.GetInstance().UnLockItem(strLoginUserName, strUserDomainName, lststrPassedItems);
                    }
                    else if (!lststrArguments[0].Contains("?"))//Back Door Threat Detected
                    {
                        // FullName turns a relative argument into an absolute path, resolved
                        // against the current directory. The file does not have to exist for this.
                        FileInfo objFileInfo = new FileInfo(lststrArguments[0]);
                        lststrPassedItems = new List<string>();
                        lststrPassedItems.Add(objFileInfo.FullName);
                        CFPLModule.GetInstance().UnLockItem(strLoginUserName, strUserDomainName, lststrPassedItems);
                    }
                }
            }
            catch (Exception exp)
            {
                // Any failure in any branch is only logged, and the process still exits normally.
                // Items that were already unlocked before the failure stay unlocked.
                m_objLogger.Trace("Exception Occured in FPLGUIController():", exp.Message);
            }
            finally
            {
                m_objLogger.Trace("Exiting FPLGUIController()");
            }
            
        }

        /// <summary>
        /// FPl Machine passes the single string, have to split into no's and FileNames
        /// This logic sill split FileNames by removing 1/2 i.e Operation Type
        /// </summary>
        /// <param name="strArguments">input string</param>
        /// <param name="lststrItemNames_out">Output list of file Names</param>
        /// <param name="strOperationType_out">Output string of Operation type</param>
        public static void Parser(string strArguments, out List<string> lststrItemNames_out, 
                                  out string strOperationType_out)
        {
            strOperationType_out = "";
            lststrItemNames_out = new List<string>();
            try
            {
                if (strArguments != "" && strArguments != null && strArguments.Length != 0)
                {
                    char[] chrArrSeparator = { '?' };
                    string[] items = strArguments.Split(chrArrSeparator);

                    // If the input has no '?', both outputs stay empty rather than null.
                    if (items.Length > 1)
                    {
                        strOperationType_out = items[0];
                        // The loop starts at 0, so the operation code is removed by value rather
                        // than by position. Only "1", "2" and empty parts are dropped, which means
                        // a "5" or "6" code would stay in the returned list. An empty part comes
                        // from a trailing or doubled '?'.
                        for (int nCounter = 0; nCounter < items.Length; nCounter++)
                        {
                            if (!items[nCounter].Equals("") &&
                                !items[nCounter].Equals("1") && !items[nCounter].Equals("2"))
                            {
                                lststrItemNames_out.Add(items[nCounter]);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // After an exception the list is null, so callers must check for null before they
                // iterate it.
                lststrItemNames_out = null;
            }
        }

        public static string GetOriginalFilePath(string strOriginalFileName)
        {
            //get the file ext to check whether the item is a file or folder
            char DOT = '.';
            int nDotIndex = 0;
            
            // Records the last '.' in the name, so only the final extension is removed: "a.b.fpl"
            // gives "a.b". If there is no dot, the index stays 0 and Remove(0) returns an empty
            // string.
            for (int i = 0; i < strOriginalFileName.Length;i++)
             {
                 if (strOriginalFileName[i] == DOT)
                     nDotIndex = i;                    
             }


            //get the original item by deleting the ext .fpl/.fld
            return strOriginalFileName.Remove(nDotIndex);
        }
    }
}
