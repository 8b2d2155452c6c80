/*
 * A fixed-size, always-on-top dialog built in code with a warning image, a label for the message
 * and an OK button. The button closes the dialog with DialogResult.OK and is also triggered by
 * Enter. SetUI fills the label and, if given, the caption.
 */
using System.Windows.Forms;

namespace SyraRia.TBAUtilities
{
    /// <summary>
    /// The localised message box that CGUIManager shows: a warning image, the message, and OK.
    /// </summary>
    public class CMessageBoxDlg : Form
    {
        private PictureBox m_pictureWarning;
        private Label m_labelMessage;
        private Button m_buttonOK;

        public CMessageBoxDlg()
        {
            InitializeComponent();
        }

        public void SetUI(string strMessage)
        {
            m_labelMessage.Text = strMessage;
        }

        public void SetUI(string strMessage, string strCaption)
        {
            SetUI(strMessage);
            this.Text = strCaption;
        }

        private void InitializeComponent()
        {
            this.m_pictureWarning = new PictureBox();
            this.m_labelMessage = new Label();
            this.m_buttonOK = new Button();
            this.SuspendLayout();
            this.m_pictureWarning.Image = global::SyraRia.TBAUtilities.Properties.Resources.Warning;
            this.m_pictureWarning.Location = new System.Drawing.Point(12, 12);
            this.m_pictureWarning.Size = new System.Drawing.Size(48, 48);
            this.m_pictureWarning.SizeMode = PictureBoxSizeMode.Zoom;
            this.m_labelMessage.Location = new System.Drawing.Point(72, 12);
            this.m_labelMessage.Size = new System.Drawing.Size(300, 80);
            this.m_buttonOK.DialogResult = DialogResult.OK;
            this.m_buttonOK.Location = new System.Drawing.Point(297, 100);
            this.m_buttonOK.Size = new System.Drawing.Size(75, 23);
            this.m_buttonOK.Text = "OK";
            this.AcceptButton = this.m_buttonOK;
            this.ClientSize = new System.Drawing.Size(384, 135);
            this.Controls.Add(this.m_pictureWarning);
            this.Controls.Add(this.m_labelMessage);
            this.Controls.Add(this.m_buttonOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Name = "CMessageBoxDlg";
            this.ResumeLayout(false);
        }
    }
}
