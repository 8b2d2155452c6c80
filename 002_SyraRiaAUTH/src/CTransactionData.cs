/*
 * Data carriers for one authentication transaction. The base class holds credentials as byte
 * arrays plus a finger id, transaction type, description, blocking flag and authentication codes.
 * Each subclass marks the context it is used in. Only the FPR, WebLogon, TAPI and FPL subclasses
 * add members; the others differ from the base only by type. A fresh object starts with null
 * credentials, an empty description, FingerID -1, AuthenticationCodes Other and TransactionType 0.
 */
namespace SyraRia.AUTH
{
    #region CTransactionData
    public class CTransactionData
    {
        public enum AuthenticationType { Identification, Verification }

        #region Members        
        private UserAuthenticationCodes m_intAuthenticationCodes;
        /// <summary>
        /// The byte-array properties store and return this same array reference. A caller who
        /// changes the returned array changes this object's data, and one who keeps the array they
        /// passed in still sees later changes.
        /// </summary>
        private byte[] m_byUserName;
        private byte[] m_byDomain;
        private byte[] m_byPassword;
        private bool m_bIsBlocking; // controls Form's Modal or Non-Modal.
        private int m_intTransactionType;
        private int m_intFingerID;           
        private string m_strDescription;
        #endregion
        #region Properties
        public byte[] UserName
        {
            get { return m_byUserName; }
            set { m_byUserName = value; }
        }
        public byte[] Domain
        {
            get { return m_byDomain; }
            set { m_byDomain = value; }
        }
        public byte[] Password
        {
            get { return m_byPassword; }
            set { m_byPassword = value; }
        }
        public bool IsBlocking
        {
            get { return m_bIsBlocking; }
            set { m_bIsBlocking = value; }
        }        
        public UserAuthenticationCodes AuthenticationCodes
        {
            get { return m_intAuthenticationCodes; }
            set { m_intAuthenticationCodes = value; }
        }
        
        public int FingerID
        {
            get { return m_intFingerID; }
            set { m_intFingerID = value; }
        }        
        public int TransactionType
        {
            get { return m_intTransactionType; }
            set { m_intTransactionType = value; }
        }
        public string Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }
        #endregion
        /// <summary>
        /// These defaults let callers tell unset fields apart. For example, FingerID -1 means no
        /// finger was chosen, since a real index would be zero or more.
        /// </summary>
        public CTransactionData()
        {
            m_byUserName = null;
            m_byDomain = null;
            m_byPassword = null;
            m_strDescription = "";
            m_intFingerID = -1;
            m_bIsBlocking = false;
            m_intAuthenticationCodes = UserAuthenticationCodes.Other;
            m_intTransactionType = 0;
            
        }
    }
    #endregion
    #region CTransactionDataForWinLogon
    /// <summary>
    /// Adds nothing over the base, so only its type tells it apart from other transactions.
    /// </summary>
    public class CTransactionDataForWinLogon : CTransactionData
    {
        #region Properties
        #endregion
        public CTransactionDataForWinLogon()
        {
        }
    }
    #endregion
    #region CTransactionDataForTouchControl
    public class CTransactionDataForTouchControl : CTransactionData
    {
        #region Properties
        #endregion
        public CTransactionDataForTouchControl()
        {
        }
    }
    #endregion
    #region CTransactionDataForFPR
    public class CTransactionDataForFPR : CTransactionData
    {
        /// <summary>
        /// -1 is the default until a caller sets timeoutInterval.
        /// </summary>
        private int m_TimeoutInterval = -1;

        public int timeoutInterval
        {
            get { return m_TimeoutInterval; }
            set { m_TimeoutInterval = value; }
        }

        #region Properties
        #endregion
        public CTransactionDataForFPR()
        {
        }
    }
    #endregion
    #region CTransactionDataForLock
    public class CTransactionDataForLock : CTransactionData
    {
        #region Properties
        #endregion
        public CTransactionDataForLock()
        {
        }
    }
    #endregion    
    #region CTransactionDataForWebLogon
    public class CTransactionDataForWebLogon : CTransactionData
    {
        #region Properties
        /// <summary>
        /// IsLoginVerification is not set in the constructor and starts at the bool default, false.
        /// </summary>
        private bool m_bAutoLogin;
        private bool m_bIsLoginVerification;
        private int m_nType;

        public bool AutoLogin
        {
            get { return m_bAutoLogin; }
            set { m_bAutoLogin = value; }
        } 
        public bool IsLoginVerification
        {
            get { return m_bIsLoginVerification; }
            set { m_bIsLoginVerification = value; }
        }        
        public int AuthMessageType
        {
            get { return m_nType; }
            set { m_nType = value; }
        }
        #endregion
        public CTransactionDataForWebLogon()
        {
            m_bAutoLogin = false;            
            m_nType = 0;
        }
    }
    #endregion

    #region CTransactionDataForTAPI
    /// <summary>
    /// Carries the same two extra fields as the web logon class, without AutoLogin. Both rely on
    /// their defaults, false and 0.
    /// </summary>
    public class CTransactionDataForTAPI : CTransactionData
    {
        #region Properties
        private bool m_bIsLoginVerification;
        private int m_nType;

        public bool IsLoginVerification
        {
            get { return m_bIsLoginVerification; }
            set { m_bIsLoginVerification = value; }
        }
        public int AuthMessageType
        {
            get { return m_nType; }
            set { m_nType = value; }
        }
        #endregion
        public CTransactionDataForTAPI()
        {
        }
    }
    #endregion    
    #region CTransactionDataForFPL
    public class CTransactionDataForFPL : CTransactionData
    {
        /// <summary>
        /// Holds a WPF Window rather than a Windows Forms one. It stays null until a caller assigns
        /// it.
        /// </summary>
        private System.Windows.Window m_wndParentWindow;

        public System.Windows.Window wndParentWindow
        {
            get { return m_wndParentWindow; }
            set { m_wndParentWindow = value; }
        }
        public CTransactionDataForFPL()
        {
            m_wndParentWindow = null;
        }
    }
    #endregion
}
