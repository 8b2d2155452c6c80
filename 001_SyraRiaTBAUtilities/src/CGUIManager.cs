/*
 * Shows modal dialogs with the thread culture set from the configured UI language. The constructor
 * applies the language and builds one message dialog, which every ShowMessageBox call reuses while
 * blocking its caller until the dialog closes. LaunchDialog instead stores the user and domain
 * names in fields and starts a new thread. DialogThread reads those fields, applies the language
 * on its own thread and shows an identify dialog built with the user's tile image path.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Windows;

namespace SyraRia.TBAUtilities
{
    public class CGUIManager
    {
        #region GlobalMembers
        Thread thdialog = null;
        string m_stusername = null;
        string m_strdomainname = null;
        NLog.Logger m_objlogger = null;

        #endregion

        #region NativeMethods

        /// <summary>
        /// This Win32 call brings the given window to the front, and each dialog's handle is passed
        /// to it just before ShowDialog.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool SetForegroundWindow(IntPtr hWnd); 
        #endregion

        #region Constructor
        public CGUIManager()
        {
            try
            {
                SetLanguage();
                m_objMsgdlg = new CMessageBoxDlg();
                m_objlogger = NLog.LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch (Exception)
            {
                // A failure anywhere above leaves the logger null, and each Trace call below
                // checks for null first.
                m_objlogger = null;
            }
        }

        #endregion

        #region Public Members
        CMessageBoxDlg m_objMsgdlg = null;

        /* Method to launch the dialog (for User) on a new thread */
        public void LaunchDialog(string strusername, string strdomainname)
        {
            if (m_objlogger != null) m_objlogger.Trace("Entering");
            // DialogThread reads these fields, so they must be set before Start. LaunchDialog
            // returns without waiting for the dialog.
            m_stusername = strusername;
            m_strdomainname = strdomainname;
            thdialog = new System.Threading.Thread(new System.Threading.ThreadStart(this.DialogThread));
            thdialog.Start();
            if (m_objlogger != null) m_objlogger.Trace("Exiting");
        }

        /* TBA GUI Manager handler when the user control timer is completed */
        public void OnUserControl_TimerCompleted()
        {
        }

        /* Shows a message box */
        public void ShowMessageBox(int iMessageid)
        {
            if (m_objlogger != null) m_objlogger.Trace("Entering");
            
            switch (iMessageid)
            {
                // Ids 0 and 1 pass only a message, while 3 and 4 also pass a type string. Any
                // other id sets nothing, so the dialog keeps whatever text it already held.
                case 0:
                    m_objMsgdlg.SetUI(CMultiLangTBAUtilitiesSloutionStrings.m_TSTBA_CIDLG_ActiveEnrollDisabled);
                    break;

                case 1:
                    m_objMsgdlg.SetUI(CMultiLangTBAUtilitiesSloutionStrings.m_TSTBA_CIDLG_DomainAccountlogonworkgroup);
                    break;

               
                case 3:
                    m_objMsgdlg.SetUI(CMultiLangTBAUtilitiesSloutionStrings.m_TSTBA_CIDLG_Help, CMultiLangTBAUtilitiesSloutionStrings.m_TSTBA_CIDLG_Type_Help);
                    break;
                case 4:
                    m_objMsgdlg.SetUI(CMultiLangTBAUtilitiesSloutionStrings.m_TSTBA_CSDLG_AdminLogonOnly, CMultiLangTBAUtilitiesSloutionStrings.m_TSTBA_CSDLG_Type_AdminLogonOnly);
                    break;
            }
            // Reading Handle forces the window handle to exist, so the window can be brought
            // forward before the modal loop starts.
            IntPtr hwnd = m_objMsgdlg.Handle;
            SetForegroundWindow(hwnd);
            m_objMsgdlg.ShowDialog();
            if (m_objlogger != null) m_objlogger.Trace("Exiting");
        }
        #endregion

        #region Private Methods

        /* Method to launch the dialog for user on a seperate thread */
        public void DialogThread()
        {
            if (m_objlogger != null) m_objlogger.Trace("Entering");
            CLoginUserUtilities objutilities = new CLoginUserUtilities();
            // The constructor's culture settings apply only to the thread that ran it, so they are
            // applied again on this thread.
            SetLanguage();
            // The using block disposes the dialog once ShowDialog returns.
            using (CIdentifyDialog objdialog = new CIdentifyDialog())
            {
                objdialog.SetUserUI(m_stusername, m_strdomainname, objutilities.GetUserTileImagePath(m_stusername, m_strdomainname));
                IntPtr hwnd = objdialog.Handle;
                SetForegroundWindow(hwnd);
                objdialog.ShowDialog();
            }
            if (m_objlogger != null) m_objlogger.Trace("Exiting");
        }

        /* Sets the culture of the current thread to the UI language and loads the strings */
        private void SetLanguage()
        {
            string stlang = CMultiLangTBAUtilitiesSloutionStrings.GetUILanguage();
            var selectedCulture = new System.Globalization.CultureInfo(stlang);
            System.Threading.Thread.CurrentThread.CurrentCulture = selectedCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = selectedCulture;
            CMultiLangTBAUtilitiesSloutionStrings.SetStrings();
        }
        #endregion
    }
}
