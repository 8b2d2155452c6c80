using System;
using System.Linq;

namespace SyraRia.FPL
{
    /// <summary>
    /// This enum will be use for dialog show/hide status codes
    /// </summary>
    public enum enumProgressDialogStatus
    {
        /// <summary>
        /// Show and Hide are the values passed as nShowStatus to DialogShowDelegate.
        /// </summary>
        Show = 1,
        Hide = 2
    }

    /// <summary>
    /// This enum will be used to show the modified settings
    /// </summary>
    public enum enumGUIButtonPressed
    {
        /// <summary>
        /// Default means no button has been pressed yet.
        /// </summary>
        Default = 0,
        OK = 1,
        Cancel = 2
    }

    public enum enumOperationType
    {
        LockThreaded = 1,
        UnlockThreaded = 2,
        DoubleClick = 3
    }

    /// <summary>
    /// This enum will be use for locking result
    /// </summary>
    public enum enumLockingResult
    {
        /// <summary>
        /// Zero is success, positive values name the failing stage, and -1 is a general failure.
        /// </summary>
        LOCKINGRESULT_OK = 0,
        LOCKINGRESULT_SOURCEFILEPATHERROR = 1,
        LOCKINGRESULT_DESTINATIONFILEPATHERROR = 2,
        LOCKINGRESULT_PROCESSERROR = 3,
        LOCKINGRESULT_FAILED = -1
    }

    /// <summary>
    /// Delegates to switch thread calling dialog show
    /// </summary>
    public delegate void DialogShowDelegate(int nShowStatus, string strFileName);

    /// <summary>
    /// Delegate to send code from UDL to .NET
    /// </summary>
    /// <param name="intCode"></param>
    public delegate void CodeSenderDelegate(int intCode);

    /// <summary>
    /// This delegate takes no arguments, for marshalling a call onto another thread.
    /// </summary>
    public delegate void ThreadSwitchDelegate();

    /// <summary>
    /// Progress of a locking or unlocking: the bytes just processed (CItemLocker, CItemUnLocker),
    /// or a percentage (LockingProgressDisplayDialog).
    /// </summary>
    public delegate void LockingProgressDelegate(long lProgress);

    /// <summary>
    /// Codes the dialogs send to the core (CodeSenderDelegate).
    /// </summary>
    public enum enumGUItoCoreCode
    {
        CancelOperation = 2
    }
}
