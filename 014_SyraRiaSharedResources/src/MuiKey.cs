/*
 * Names the update window's texts, each equal to a StringId constant. Being const, the values are
 * copied into the compiled code that uses them, so a change here or in StringId takes effect only
 * after that code is rebuilt.
 */
using SyraRia.TBAUtilities;

namespace SyraRia.SharedResources
{
    /// <summary>
    /// The update window's string ids, pointing at the 001 StringId entries that hold these texts.
    /// </summary>
    public sealed class MuiKey
    {
        public const int UPDATE_DIALOGSHOW = StringId.AutoUpdate_StartQueryUpdate;
        public const int EAVI_AUTOCHECKROOT = StringId.AutoUpdate_SoftwareUpdateHint;
        public const int UPDATE_SyraRiaFeatures = StringId.SoftwareUpdateText;
        public const int CANCEL_BUTTON = StringId.TS_Cancel;
        public const int UPDATE_TOTRUSUITEbUTTON = StringId.Updatetext;
        public const int UPDATE_SHOWTEXT = StringId.SoftwareUpdateHint;
        public const int UPDATE_DOWNLOADING = StringId.AutoUpdate_Progress;
        public const int UPDATE_DIALOGSAY_CURRENT = StringId.AutoUpdate_NoUpdate;
        /// <summary>
        /// The error texts start here: connecting, downloading, running the file and disk space.
        /// </summary>
        public const int ERROR_COULDNOTVERIFY = StringId.AutoUpdate_FailToConnectToServer;
        public const int UPDATE_DOWNLOADfAILS = StringId.AutoUpdate_FailToDownloadFile;
        public const int UPDATE_runuFILEFAILS = StringId.AutoUpdate_FailToRunFile;
        public const int UPDATE_INSTALLfAILSNOSPACE = StringId.AutoUpdate_NoDiskSpace;
    }
}
