using System.Windows.Controls;
using SyraRia.TBAUtilities;

namespace SyraRia.AUTH
{
    /// <summary>
    /// The web logon prompt that Container shows for the finger swipe dialog: a header, the current
    /// message and the automatic logon check box.
    /// </summary>
    public partial class SwipeWebLogonControl : UserControl
    {
        public SwipeWebLogonControl()
        {
            InitializeComponent();
            lblHeadMessage.Text = SolutionStrings.m_TSAUTH_SWL2_lblHeadMessage;
            chkLogonAutomatically.Content = SolutionStrings.m_TSAUTH_SWL2_chkLogonAutomatically;
        }

        public void DisplayMessage(int strMessage)
        {
            lblMessage.Text = Mui.GetString(strMessage);
        }

        /// <summary>
        /// Every message stays until the next one, so bPermanent changes nothing here.
        /// </summary>
        public void DisplayMessage(int strMessage, bool bPermanent)
        {
            DisplayMessage(strMessage);
        }

        public void EnableDisableCheckBox(bool bIsEnable)
        {
            chkLogonAutomatically.IsEnabled = bIsEnable;
        }

        public void SetHeaderText(string strMessage)
        {
            lblHeadMessage.Text = strMessage;
        }
    }
}
