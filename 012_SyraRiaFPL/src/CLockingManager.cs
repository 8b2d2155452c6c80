/*
 * Unlocks a user's selected locked files and folders on a worker thread while the calling UI
 * thread waits in a modal dialog. StartUnlockingItem first expands and filters the selection.
 * StartThreadingOperation then captures the caller's dispatcher, subscribes to progress and cancel
 * events and starts the worker. For each file the worker checks its user guids, unlocks it to its
 * original path, restores timestamps and attributes and shreds the locked source. The worker posts
 * dialog calls back to the captured dispatcher, and StopOperation closes the blocking dialog so
 * StartThreadingOperation can return and unsubscribe.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using SyraRia.FPLGUI;
using SyraRia.TBAUtilities;
using TSLogAdapter;

namespace SyraRia.FPL
{
    /// <summary>
    /// Holds the state of one unlock run; each StartUnlockingItem call overwrites the fields.
    /// </summary>
    class CLockingManager
    {
        /// <summary>
        /// Guids of the current user, matched against each file's metadata guids in
        /// CheckAuthorizedUser.
        /// </summary>
        private List<string> m_strListUserProfileGuid;
        /// <summary>
        /// Worker thread running StartUnlockingItemThreaded; aborted when the progress dialog
        /// reports cancel.
        /// </summary>
        private Thread m_thdForLockingUnlocking;
        /// <summary>
        /// Dispatcher of the thread that called StartThreadingOperation; dialog calls made on the
        /// worker are re-posted to it.
        /// </summary>
        private Dispatcher m_dpPrimaryDispatcher;
        private LockingProgressDisplayDialog m_dlgLockingProgressbar;
        /// <summary>
        /// Modal dialog whose ShowDialog keeps the caller blocked until StopOperation closes it.
        /// </summary>
        private FPLDialog m_dlgFPLForBlocking;
        private enumOperationType m_enOperationType;
        /// <summary>
        /// Starts as the caller's selection and is replaced by GetItemNamesForUnlocking with the
        /// expanded list of files to unlock.
        /// </summary>
        private List<string> m_lststrItemsToBeLockedUnLocked;
        /// <summary>
        /// Files that unlocked with LOCKINGRESULT_OK and whose source was shredded.
        /// </summary>
        private List<string> m_lststrItemLockedUnlocked;
        /// <summary>
        /// Sum of all source file sizes, the denominator of the progress percentage.
        /// </summary>
        private long m_lTotalBytesToLockUnlock;
        private long m_lTotalBytesLockedUnlocked;
        /// <summary>
        /// Starts at -1 so the first computed percentage, even 0, differs and is sent to the
        /// dialog.
        /// </summary>
        private int m_nCurrentProcessProgress = -1;
        private TSLogNet m_objLogger;

        /// <summary>
        /// If creating the logger throws, the exception is swallowed and m_objLogger stays null.
        /// </summary>
        public CLockingManager()
        {
            try
            {
                m_objLogger = new TSLogNet("SyraRiaFPL");
            }
            catch (Exception ex)
            {
                // do nothing
            }
        }


        /// <summary>
        /// From the caller's view this is synchronous: StartThreadingOperation waits in a modal
        /// dialog, so this returns after the worker has finished or been cancelled. The list
        /// arguments are stored by reference.
        /// </summary>
        public void StartUnlockingItem(List<string> lststrItemsToBeUnlocked, List<string> strListUserGuid)
        {
            try
            {
                m_objLogger.Trace("Entering CLockingManager::StartUnlockingItem()");
                m_lststrItemsToBeLockedUnLocked = lststrItemsToBeUnlocked;
                m_strListUserProfileGuid = strListUserGuid;
                // Replaces m_lststrItemsToBeLockedUnLocked with individual unlockable files,
                // expanding folders, and shows any rejected items in a modal dialog before work
                // starts; if nothing valid remains, no thread or dialog is created.
                GetItemNamesForUnlocking();

                // Don't proceed unless we have something to proceed with
                if (m_lststrItemsToBeLockedUnLocked.Count != 0)
                {
                    // Must be set before StartThreadingOperation, which uses it to pick the thread
                    // procedure and the events to subscribe.
                    m_enOperationType = enumOperationType.UnlockThreaded;
                    StartThreadingOperation();
                }
            }
            catch (Exception exTS)
            {
                m_objLogger.Trace("Exception Occured in CLockingManager::StartUnlockingItem():", exTS.Message);
            }
            finally
            {
                m_objLogger.Trace("Exiting CLockingManager::StartUnlockingItem()");
            }
        }


        /// <summary>
        /// Worker thread body. Cancel arrives as a ThreadAbortException, which the runtime
        /// re-raises at the end of each inner catch. So once the partial output is deleted, the
        /// loop ends, the outer catch logs the abort, and the finally still calls StopOperation to
        /// release the waiting caller.
        /// </summary>
        private void StartUnlockingItemThreaded()
        {
            try
            {
                m_objLogger.Trace("Entering CLockingManager::StartUnlockingItemThreaded()");
                string strDestinationFileName = "";
                string strUserGuid = "";
                CFPLMetaData md = null;
                enumLockingResult enUnlockingResult = enumLockingResult.LOCKINGRESULT_FAILED;
                m_lststrItemLockedUnlocked = new List<string>();
                string strErrorMessage = "";

                //Precalculating the length of total bytes to unlock to display progress bar
                m_lTotalBytesToLockUnlock = 0;
                m_lTotalBytesLockedUnlocked = 0;
                // Sizes are summed first so progress is a share of all bytes; files of 600 and 400
                // bytes give a total of 1000. A path that no longer exists makes FileInfo.Length
                // throw, ending the run through the outer catch.
                foreach (string strItem in m_lststrItemsToBeLockedUnLocked)
                {
                    FileInfo fileInfo = new FileInfo(strItem);
                    m_lTotalBytesToLockUnlock += fileInfo.Length;
                }
                m_objLogger.Trace("m_lTotalBytesToLockUnlock = " + m_lTotalBytesToLockUnlock);
                foreach (string strItem in m_lststrItemsToBeLockedUnLocked)
                {
                    // The md returned here supplies the guid list for the user check and the times
                    // and flags restored on the output below.
                    CItemUnLocker.UnLock(strItem, out md);
                    if (CheckAuthorizedUser(md.UserProfileGuids, out strUserGuid))
                    {
                        FileInfo objInfo = new FileInfo(strItem);
                        // Runs on the worker thread, so the call is posted to the UI dispatcher
                        // and returns before the dialog is shown.
                        ShowHideProgressDialog((int)enumProgressDialogStatus.Show, objInfo.Name);

                        // Output path for the unlocked content; GetItemNamesForUnlocking already
                        // rejected files whose original path existed.
                        strDestinationFileName = CItemManager.GetOriginalFilePath(strItem);
                        // Reset for each file so an exception from UnLock leaves the result FAILED
                        // and the locked source is not shredded.
                        enUnlockingResult = enumLockingResult.LOCKINGRESULT_FAILED;
                        try
                        {
                            enUnlockingResult = CItemUnLocker.UnLock(strItem, strUserGuid, strDestinationFileName);
                        }
                        catch (ThreadAbortException ex)
                        {
                            m_objLogger.Trace("UnLocking ThreadAbortException: " + ex.Message);
                            // The partly written output is removed; the abort is re-raised after
                            // this block, so no later step runs for this file.
                            CItemShredder.DeleteFile(strDestinationFileName, 10);
                        }
                        catch (Exception ex)
                        {
                            m_objLogger.Trace("UnLocking Exception: " + ex.Message);
                        }
                        try
                        {
                            m_objLogger.Trace("[objMetaData] CreationTime:" + md.CreationTime + ", CreationTimeUtc:" + md.CreationTimeUtc
                                + ", LastAccessTime:" + md.LastAccessTime + ", LastAccessTimeUtc:" + md.LastAccessTimeUtc
                                + ", LastWriteTime:" + md.LastWriteTime + ", LastWriteTimeUtc:" + md.LastWriteTimeUtc);

                            // Copies the stored timestamps from md onto the newly written file.
                            objInfo = new FileInfo(strDestinationFileName);
                            objInfo.CreationTime = md.CreationTime;
                            objInfo.LastWriteTime = md.LastWriteTime;
                            objInfo.LastAccessTime = md.LastAccessTime;
                            // Assigning Attributes replaces all attributes with Hidden alone;
                            // IsReadOnly is set after it so md's read-only flag is not cleared.
                            if (md.IsHidden)
                                objInfo.Attributes = FileAttributes.Hidden;
                            objInfo.IsReadOnly = md.IsReadOnly;

                        }
                        catch (ThreadAbortException ex)
                        {
                            m_objLogger.Trace("Set file info ThreadAbortException: " + ex.Message);
                            // An abort during this step also deletes the unlocked output, so a
                            // cancelled file leaves only its locked source.
                            CItemShredder.DeleteFile(strDestinationFileName, 20);
                        }
                        catch (Exception ex)
                        {
                            m_objLogger.Trace("Set file info exception: " + ex.Message);
                        }

                        // Only a successful unlock removes the source: its attributes are set
                        // through SetAtrributesForFile, then it is shredded and recorded.
                        if (enUnlockingResult == enumLockingResult.LOCKINGRESULT_OK)
                        {
                            CItemManager.SetAtrributesForFile(strItem);
                            CItemShredder.ShredFile(strItem);
                            m_lststrItemLockedUnlocked.Add(strItem);
                        }
                    }
                    else
                    {
                        // For an unauthorized file the message is shown from the worker thread
                        // with a modal WinForms MessageBox, which pauses the loop until dismissed,
                        // and the file stays locked.
                        strErrorMessage = Mui.GetString(105);
                        strErrorMessage = strErrorMessage + "\r\n" + strItem;
                        System.Windows.Forms.MessageBox.Show(strErrorMessage);
                    }
                }
                // Hides the progress dialog after the last file; closing it is left to
                // StopOperation.
                ShowHideProgressDialog((int)enumProgressDialogStatus.Hide, string.Empty);
            }
            catch (Exception ex)
            {
                m_objLogger.Trace("Exception Occured in CLockingManager::StartUnlockingItemThreaded():", ex.Message);
            }
            finally
            {
                // Reached after success, error or cancel, so the blocking dialog is closed and the
                // caller's ShowDialog returns.
                StopOperation();
                m_objLogger.Trace("Exiting CLockingManager::StartUnlockingItemThreaded()");
            }
        }


        /// <summary>
        /// Called off the UI thread, it only posts itself to m_dpPrimaryDispatcher with BeginInvoke
        /// and returns; the posted call then runs on the UI thread and closes both dialogs. Closing
        /// m_dlgFPLForBlocking ends the ShowDialog in StartThreadingOperation.
        /// </summary>
        protected void StopOperation()
        {
            try
            {
                m_objLogger.Trace("Entering CLockingManager::StopOperation()");
                if (Thread.CurrentThread.ManagedThreadId != m_dpPrimaryDispatcher.Thread.ManagedThreadId)
                {
                    m_dpPrimaryDispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadSwitchDelegate(StopOperation));
                }
                else
                {
                    if (m_dlgLockingProgressbar != null)
                    {
                        m_dlgLockingProgressbar.Close();
                    }
                    if (m_dlgFPLForBlocking != null)
                    {
                        m_dlgFPLForBlocking.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Trace("Exception Occured in CLockingManager::StopOperation():", ex.Message);
            }
            finally
            {
                m_objLogger.Trace("Exiting CLockingManager::StopOperation()");
            }
        }

        /// <summary>
        /// intDialogStatus is compared with enumProgressDialogStatus.Show, and any other value
        /// hides. As in StopOperation, a call from another thread is posted asynchronously to the
        /// UI dispatcher with the same arguments. Nothing happens if the progress dialog has not
        /// been created.
        /// </summary>
        protected void ShowHideProgressDialog(int intDialogStatus, string strFileName)
        {
            try
            {
                m_objLogger.Trace("Entering CLockingManager::ShowHideProgressDialog()");
                if (Thread.CurrentThread.ManagedThreadId != m_dpPrimaryDispatcher.Thread.ManagedThreadId)
                {
                    m_dpPrimaryDispatcher.BeginInvoke(DispatcherPriority.Normal, new DialogShowDelegate(ShowHideProgressDialog), intDialogStatus, strFileName);
                }
                else
                {
                    if (m_dlgLockingProgressbar != null)
                    {
                        if (intDialogStatus == (int)enumProgressDialogStatus.Show)
                        {
                            ShowProcessDialog(strFileName);
                        }
                        else
                        {
                            HideProcessDialog();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Trace("Exception Occured in CLockingManager::ShowHideProgressDialog():", ex.Message);
            }
            finally
            {
                m_objLogger.Trace("Exiting CLockingManager::ShowHideProgressDialog()");
            }
        }
        /// <summary>
        /// Makes the dialog visible again before calling its Show with the current file name.
        /// </summary>
        private void ShowProcessDialog(string strFileName)
        {
            try
            {
                m_objLogger.Trace("Entering CLockingManager::ShowProcessDialog()");
                m_dlgLockingProgressbar.Visibility = Visibility.Visible;
                m_dlgLockingProgressbar.Show(strFileName);
            }
            catch (Exception ex)
            {
                m_objLogger.Trace("Exception Occured in CLockingManager::ShowProcessDialog():", ex.Message);
            }
            finally
            {
                m_objLogger.Trace("Exiting CLockingManager::ShowProcessDialog()");
            }
        }

        /// <summary>
        /// Only hides the dialog; it stays open until StopOperation closes it, so the next file can
        /// show it again.
        /// </summary>
        private void HideProcessDialog()
        {
            try
            {
                m_objLogger.Trace("Entering CLockingManager::HideProcessDialog()");
                m_dlgLockingProgressbar.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                m_objLogger.Trace("Exception Occured in CLockingManager::HideProcessDialog():", ex.Message);
            }
            finally
            {
                m_objLogger.Trace("Exiting CLockingManager::HideProcessDialog()");
            }
        }

        /// <summary>
        /// Returns true when any guid in the file's list equals any guid of the current user. The
        /// out value is always the file's first guid, not the matched one: file [A, B] and user [B]
        /// give true with A. An empty file list gives false and an empty string, and an exception,
        /// such as from a null list, is logged and also gives false.
        /// </summary>
        private bool CheckAuthorizedUser(List<string> lststrUserProfileGuids, out string strPrimaryUserGuid)
        {
            bool blRetVal = false;
            strPrimaryUserGuid = "";
            try
            {
                m_objLogger.Trace("Entering CLockingManager::CheckAuthorizedUser()");

                foreach (string strGuid in lststrUserProfileGuids)
                {
                    foreach (string strGuidItem in m_strListUserProfileGuid)
                    {
                        if (strGuid == strGuidItem)
                        {
                            blRetVal = true;
                            break;
                        }
                    }
                    if (blRetVal)
                    {
                        break;
                    }
                }
                if (blRetVal)
                {
                    strPrimaryUserGuid = lststrUserProfileGuids[0];
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Trace("Exception Occured in CLockingManager::CheckAuthorizedUser():", ex.Message);
            }
            finally
            {
                m_objLogger.Trace("Exiting CLockingManager::CheckAuthorizedUser()");
            }
            return blRetVal;
        }

        /// <summary>
        /// A path counts as a file only if it exists and, lowercased, ends with
        /// CItemManager.GetFileExtension(). A directory contributes the locked files found
        /// recursively inside it. A file whose original path already exists is rejected so that
        /// existing file is not overwritten. Paths that are neither are dropped without being
        /// listed.
        /// </summary>
        private void GetItemNamesForUnlocking()
        {
            List<string> lststrDestinationFileNames;
            InvalidItemsDisplayDialog objDialog = null;
            try
            {
                m_objLogger.Trace("Entering CLockingManager::GetItemNamesForUnlocking()");
                List<string> lststrValidFiles = new List<string>();
                List<string> lststrInvalidItems = new List<string>();

                foreach (string strFileAndFolderItem in m_lststrItemsToBeLockedUnLocked)
                {
                    m_objLogger.Trace("Source Item: " + strFileAndFolderItem);
                    //Check if the item is file
                    if (File.Exists(strFileAndFolderItem) &&
                        strFileAndFolderItem.ToLower().EndsWith(CItemManager.GetFileExtension()))
                    {
                        m_objLogger.Trace("Source Item is file");
                        //Additional check for the _OriginalName alternate file name that will not be the part of unlocking operation
                        if (File.Exists(CItemManager.GetOriginalFilePath(strFileAndFolderItem)) == false)
                        {
                            lststrValidFiles.Add(strFileAndFolderItem);
                        }
                        else
                        {
                            m_objLogger.Trace("Destination file name is existing");
                            lststrInvalidItems.Add(strFileAndFolderItem);
                        }
                    }
                    //Check if the item is directory
                    if (Directory.Exists(strFileAndFolderItem))
                    {
                        // A directory with no files, or with none left after GetLockedFilesNames,
                        // is reported as a single invalid item.
                        m_objLogger.Trace("Source Item is Directory");
                        lststrDestinationFileNames = CItemManager.GetAllRecursiveFileNames(strFileAndFolderItem);
                        if (lststrDestinationFileNames.Count == 0)
                        {
                            lststrInvalidItems.Add(strFileAndFolderItem);
                            m_objLogger.Trace(strFileAndFolderItem + ": files in directory count zero");
                        }
                        else
                        {
                            // The list is passed by ref and this call can change it, so its count
                            // is checked again afterwards.
                            CItemManager.GetLockedFilesNames(ref lststrDestinationFileNames);
                            if (lststrDestinationFileNames.Count == 0)
                            {
                                lststrInvalidItems.Add(strFileAndFolderItem);
                                m_objLogger.Trace(strFileAndFolderItem + ": The folder you selected doesn't contain any locked file");
                            }
                            else
                            {
                                foreach (string strItem in lststrDestinationFileNames)
                                {
                                    //Additional check for the _OriginalName alternate file name that will not be the part of unlocking operation
                                    if (File.Exists(CItemManager.GetOriginalFilePath(strItem)) == false)
                                    {
                                        lststrValidFiles.Add(strItem);
                                    }
                                    else
                                    {
                                        m_objLogger.Trace("Destination file name is existing");
                                        lststrInvalidItems.Add(strItem);
                                    }
                                }
                            }
                        }
                    }
                }
                // From here StartUnlockingItem sees only the valid files.
                m_lststrItemsToBeLockedUnLocked = lststrValidFiles;

                if (lststrInvalidItems.Count != 0)
                {
                    // Shown modally on the calling thread before any worker starts; the finally
                    // closes it.
                    objDialog = new InvalidItemsDisplayDialog(lststrInvalidItems, false);
                    objDialog.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Trace("Exception Occured in CLockingManager::GetItemNamesForUnlocking():", ex.Message);
            }
            finally
            {
                if (objDialog != null)
                {
                    objDialog.Close();
                }
                m_objLogger.Trace("Exiting CLockingManager::GetItemNamesForUnlocking()");
            }
        }

        /// <summary>
        /// Handler for the progress dialog's evGUIEvent. A cancel code aborts the worker, where it
        /// surfaces as ThreadAbortException; other codes are ignored.
        /// </summary>
        private void EventHandler_GUI(int intEventCode)
        {
            try
            {
                m_objLogger.Trace("Entering CLockingManager::EventHandler_GUI()");
                if (intEventCode == (int)enumGUItoCoreCode.CancelOperation)
                {
                    m_thdForLockingUnlocking.Abort();
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Trace("Exception Occured in CLockingManager::EventHandler_GUI():", ex.Message);
            }
            finally
            {
                m_objLogger.Trace("Exiting CLockingManager::EventHandler_GUI()");
            }
        }

        /// <summary>
        /// Runs before the worker starts so no progress event is missed.
        /// CItemUnLocker.UnlockingProcessedEvent is static, so it keeps this instance referenced
        /// until UnSubscribeEvents removes the handler.
        /// </summary>
        private void SubscribeEvents()
        {
            try
            {
                m_objLogger.Trace("Entering CLockingManager::SubscribeEvents()");
                m_dlgLockingProgressbar.evGUIEvent += new CodeSenderDelegate(EventHandler_GUI);

                switch (m_enOperationType)
                {
                    case enumOperationType.UnlockThreaded:
                        CItemUnLocker.UnlockingProcessedEvent += new LockingProgressDelegate(OnLockingOperationHandler);
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Trace("Exception Occured in CLockingManager::SubscribeEvents():", ex.Message);
            }
            finally
            {
                m_objLogger.Trace("Exiting CLockingManager::SubscribeEvents()");
            }
        }

        /// <summary>
        /// lProgress is taken as bytes just processed and added to the running total. With a total
        /// of 1000, a running 250 gives 25, and a further 10 gives 260 and 26. The dialog is told
        /// only when the whole percentage changes. Values of zero or less are ignored; a zero total
        /// makes the long division throw DivideByZeroException, which is logged and sends nothing.
        /// </summary>
        public void OnLockingOperationHandler(long lProgress)
        {
            int nPercentageProgress;
            try
            {
                m_objLogger.Trace("Entering CLockingManager::OnLockingOperationHandler()");
                if (lProgress > 0)
                {
                    m_lTotalBytesLockedUnlocked += lProgress;
                    nPercentageProgress = (int)((m_lTotalBytesLockedUnlocked * 100) / m_lTotalBytesToLockUnlock);
                    m_objLogger.Trace("LockingManager: nPercentageProgress =" + nPercentageProgress + ", m_lTotalBytesLockedUnlocked =" + m_lTotalBytesLockedUnlocked);
                    if (nPercentageProgress != m_nCurrentProcessProgress)
                    {
                        m_dlgLockingProgressbar.OnLockingOperationHandler(nPercentageProgress);
                        m_nCurrentProcessProgress = nPercentageProgress;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Trace("Exception Occured in CLockingManager::OnLockingOperationHandler():", ex.Message);
            }
            finally
            {
                m_objLogger.Trace("Exiting CLockingManager::OnLockingOperationHandler()");
            }
        }

        private void UnSubscribeEvents()
        {
            try
            {
                m_objLogger.Trace("Entering CLockingManager::UnSubscribeEvents()");
                if (m_dlgLockingProgressbar != null)
                {
                    // Removing a new delegate instance works because delegates compare equal by
                    // target and method.
                    m_dlgLockingProgressbar.evGUIEvent -= new CodeSenderDelegate(EventHandler_GUI);
                }

                switch (m_enOperationType)
                {
                    case enumOperationType.UnlockThreaded:
                        CItemUnLocker.UnlockingProcessedEvent -= new LockingProgressDelegate(OnLockingOperationHandler);
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Trace("Exception Occured in CLockingManager::UnSubscribeEvents():", ex.Message);
            }
            finally
            {
                m_objLogger.Trace("Exiting CLockingManager::UnSubscribeEvents()");
            }
        }

        /// <summary>
        /// Called on the UI thread. The dialogs, event subscriptions and dispatcher are all set up
        /// before the worker starts, because the worker uses them at once. ShowDialog then runs a
        /// nested message loop that executes the worker's posted calls and returns when
        /// StopOperation closes the dialog.
        /// </summary>
        private void StartThreadingOperation()
        {
            try
            {
                m_objLogger.Trace("Entering CLockingManager::StartThreadingOperation()");

                ThreadStart thdStartProcedure = null;
                switch (m_enOperationType)
                {
                    case enumOperationType.UnlockThreaded:
                        // Only UnlockThreaded has a procedure; any other type leaves it null, the
                        // Thread constructor throws, and the catch logs it.
                        thdStartProcedure = new ThreadStart(StartUnlockingItemThreaded);
                        break;
                }

                m_dlgLockingProgressbar = new LockingProgressDisplayDialog(m_enOperationType);
                m_dlgFPLForBlocking = new FPLDialog();
                SubscribeEvents();
                // This thread's dispatcher becomes the target of all marshalled dialog calls.
                m_dpPrimaryDispatcher = Dispatcher.CurrentDispatcher;
                m_thdForLockingUnlocking = new Thread(thdStartProcedure);
                // The apartment can only be set before Start; the worker shows a MessageBox for
                // unauthorized files.
                m_thdForLockingUnlocking.SetApartmentState(ApartmentState.STA);
                m_thdForLockingUnlocking.Start();

                m_objLogger.Trace("Before showing blocking dialog");
                m_dlgFPLForBlocking.ShowDialog();
                m_objLogger.Trace("After removing blocking call");

            }
            catch (Exception ex)
            {
                m_objLogger.Trace("Exception Occured in CLockingManager::StartThreadingOperation():", ex.Message);
            }
            finally
            {
                // Runs whether or not the worker started, removing the static event handler.
                UnSubscribeEvents();
                m_objLogger.Trace("Exiting CLockingManager::StartThreadingOperation()");
            }
        }
    }
}
