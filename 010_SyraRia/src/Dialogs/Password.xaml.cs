using System.ComponentModel;
using System.Windows;

namespace SyraRia.Dialogs
{
    /// <summary>
    /// Asks for the Windows password that the biometric service requests while enrolling. With
    /// ShowCreatePassword the account has none yet, so a new one is typed twice. Always closes with
    /// DialogResult true or false.
    /// </summary>
    public partial class Password : DialogBase
    {
        public Password()
        {
            InitializeComponent();
            _PasswordBox.Focus();
        }

        public bool ShowCreatePassword
        {
            get { return _ConfirmPanel.Visibility == Visibility.Visible; }
            set
            {
                _ConfirmPanel.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                _Prompt.Text = value ? Properties.Resources.txtPasswordCreate : Properties.Resources.txtPasswordProvide;
            }
        }

        public string PasswordValue
        {
            get { return _PasswordBox.Password; }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (_PasswordBox.Password.Length == 0)
                _ErrorText.Text = Properties.Resources.txtEmptyPassword;
            else if (ShowCreatePassword && _PasswordBox.Password != _ConfirmBox.Password)
                _ErrorText.Text = Properties.Resources.txtErrorPasswordMismatch;
            else
                DialogResult = true;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Closed from the title bar: answer false rather than leave the result unset.
            if (DialogResult == null)
                DialogResult = false;
            base.OnClosing(e);
        }
    }
}
