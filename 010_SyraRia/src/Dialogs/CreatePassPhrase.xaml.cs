/*
 * Dialog that asks for a pass phrase twice and closes with DialogResult true only when both
 * entries match and are not empty; otherwise it shows an error and stays open.
 */
using System.Windows;
using System.Windows.Input;

using SyraRia.Util;
using System.Windows.Controls;

namespace SyraRia.Dialogs
{
    /// <summary>
    /// Interaction logic for CreatePassPhrase.xaml
    /// </summary>
    public partial class CreatePassPhrase : DialogBase
    {
        public CreatePassPhrase()
        {
            InitializeComponent();
            _PasswordBox.Focus();
        }

        void Next_Click(object sender, RoutedEventArgs e)
        {
            // Mismatch is checked first, so two empty boxes pass it and reach the empty check. A
            // mismatch clears both boxes; an empty entry does not.
            if (_PasswordBox.Password != _PasswordBoxConfirm.Password)
            {
                _ErrorText.Text = SyraRia.Properties.Resources.txtErrorPasswordMismatch;
                _ErrorText.Visibility = Visibility.Visible;
                _PasswordBox.Password = "";
                _PasswordBoxConfirm.Password = "";
                _PasswordBox.Focus();

            }
            else if (_PasswordBox.Password == "")
            {
                _ErrorText.Text = SyraRia.Properties.Resources.txtErrorTextInCreatePassPhrase;
                _ErrorText.Visibility = Visibility.Visible;
                _PasswordBox.Focus();

            }
            else
            {
                this.DialogResult = true;
                this.Close();
            }
        }

        /// <summary>
        /// Any key clears the error message text but leaves its visibility unchanged.
        /// </summary>
        void _PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            _ErrorText.Text = "";
        }
    }
}
