/*
 * Declares the stages an update run reports to its UI, along with the delegate signatures used to
 * pass status, progress, info text, upgrade and exit calls.
 */
namespace SyraRia.SharedResources
{
    public enum UPDATEUICAUSE
    {
        CAUSE_STARTGETSYSINFO = 0,
        CAUSE_ENDGETSYSINFO = 1,
        CAUSE_STARTDOWNLOAD = 2,
        CAUSE_DOWNLOADPROGRESS = 3,
        CAUSE_ENDDOWNLOAD = 4,
        CAUSE_STARTQUERYSERVER = 5,
        CAUSE_ENDQUERYSERVER = 6,
        CAUSE_ENDUPDATE_NOUPDATE = 7,
        CAUSE_ENDUPDATE_FAIL = 8

    };
    /// <summary>
    /// Carries the stage together with a numeric status and a status text.
    /// </summary>
    public delegate void DelegateUpdateUI(UPDATEUICAUSE iCause, int iStatus, string strStatus);
    public delegate void UpgradeEventHandler();
    public delegate void DelegateSetUpdateInfor(string str);
    public delegate void DelegateShowProgress(int iProgress);
    public delegate void DelegateExitWindow();
}
