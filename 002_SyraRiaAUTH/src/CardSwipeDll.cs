namespace SyraRia.AUTH.CardSwipeDll
{
    /// <summary>
    /// Switch for the web logon manager's tracing; the logger itself still decides what is written.
    /// </summary>
    public static class NLogger
    {
        public const int LOGGING_ENABLED = 1;
    }

    /// <summary>
    /// The prompt the web logon caller asks for (CTransactionDataForWebLogon.AuthMessageType); 0 is
    /// the plain one.
    /// </summary>
    public enum AuthMsgType
    {
        HYBRID_LOGON = 1,
        PCLOCK = 2,
        VISTA_AND_WIN7 = 3
    }

    /// <summary>
    /// Results of CPasswordManager.IsPasswordCorrect.
    /// </summary>
    public enum IsWindowsPasswordCorrectRet
    {
        PasswordsCorrect = 1,
        PasswordsWrong = 2,
        PasswordsWrongButPasswordBlank = 3
    }

    /// <summary>
    /// Result of CPasswordManager.IsCorrectUserOnWGDomain when the domain is this machine.
    /// </summary>
    public enum FlagIsPasswordCorrect
    {
        OnlyUserIsCorrectMachineOrDomainWrong = 1
    }

    /// <summary>
    /// Customer id (InstallationUtilities.GetCustomID) of the sensors that keep the credentials.
    /// </summary>
    public enum eCustID
    {
        HID = 1
    }

    /// <summary>
    /// InstallationUtilities.GetEnableUpdateTemplate value that saves updated templates.
    /// </summary>
    public enum eUpdateTemplateSafe
    {
        EnableUpdateTemplate = 1
    }
}
