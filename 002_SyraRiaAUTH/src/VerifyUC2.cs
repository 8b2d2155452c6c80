/*
 * Windows Forms password prompt that reports its result through the GUIUpdate event: OK or Enter
 * raises GUI_COMPLETED with the typed text, and Cancel raises GUI_CLOSED with "Close". Button and
 * label texts come from SolutionStrings at construction and replace the designer texts.
 * ShowMessage shows a looked-up message in the red label and clears the box. The label hides again
 * once more than one character has been typed.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SyraRia.TBAUtilities;

namespace SyraRia.AUTH
{
    public class VerifyUC2 : UserControl
    {
        private GUIEventsDelegate m_evtGUIUpdate;
        private IContainer components;
        private Panel panel2;
        private TextBox m_txtPassword;
        private Button m_btnOK;
        private Button m_btnCancel;
        private Label m_lblCorrectPassword;
        private Label m_lblPassword;
        private Panel panel3;
        private Label label1;
        private Label m_lblVerifyIdentity;
        private Panel panel1;

        /// <summary>
        /// Add and remove lock the instance, so subscribers can change from several threads without
        /// losing handlers.
        /// </summary>
        public event GUIEventsDelegate GUIUpdate
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_evtGUIUpdate += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_evtGUIUpdate -= value;
            }
        }

        public VerifyUC2()
        {
            InitializeComponent();

            m_btnOK.Text = SolutionStrings.m_TSAUTH_V2_btnOK;
            m_btnCancel.Text = SolutionStrings.m_TSAUTH_V2_btnCancel;
            m_lblVerifyIdentity.Text = SolutionStrings.m_TSAUTH_V2_lblVerifyIdentity;
            m_lblPassword.Text = SolutionStrings.m_TSAUTH_V2_lblPassword;
            m_lblCorrectPassword.Text = SolutionStrings.m_TSAUTH_V2_lblCorrectPassword;
            // The error label starts hidden and is shown only by ShowMessage.
            m_lblCorrectPassword.Visible = false;
        }
        
        // They is Ok button clicked
        private void m_btnOK_Click(object sender, EventArgs e)
        {
            // An empty box still raises the event, with an empty string as the text.
            string strTempPassword = "";

            if (m_txtPassword.Text != "")
            {
                strTempPassword = m_txtPassword.Text;
            }

            m_evtGUIUpdate(GUIEvent.GUI_COMPLETED, strTempPassword);
        }

        // They it Cancel button clicked
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            m_evtGUIUpdate(GUIEvent.GUI_CLOSED, "Close");
        }

        public void ShowMessage(int strMessage)
        {
            m_lblCorrectPassword.Visible = true;
            m_lblCorrectPassword.Text = Mui.GetString(strMessage);
            m_txtPassword.Text = "";
        }

        private void m_txtPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter submits exactly as a click on OK does.
            if (e.KeyChar == (char)Keys.Enter)
            {
                m_btnOK_Click(sender, e);
            }
        }

        private void m_txtPassword_TextChanged(object sender, EventArgs e)
        {
            // Length > 1 means the first character typed after an error leaves the message shown,
            // and the second one hides it.
            if (m_txtPassword.Text.Length > 1 && m_lblCorrectPassword.Visible == true)
            {
                m_lblCorrectPassword.Visible = false;
            }
        }

        // Fix for un-handled 'Cannot have layout data specified for invalid object type or null instance...' exception
        protected override void OnHandleCreated(EventArgs e)
        {
            try
            {
                base.OnHandleCreated(e);
            }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_txtPassword = new System.Windows.Forms.TextBox();
            this.m_lblCorrectPassword = new System.Windows.Forms.Label();
            this.m_lblPassword = new System.Windows.Forms.Label();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.m_lblVerifyIdentity = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_txtPassword
            // 
            this.m_txtPassword.Location = new System.Drawing.Point(106, 135);
            this.m_txtPassword.Name = "m_txtPassword";
            this.m_txtPassword.PasswordChar = '.';
            this.m_txtPassword.Size = new System.Drawing.Size(200, 21);
            this.m_txtPassword.TabIndex = 4;
            this.m_txtPassword.UseSystemPasswordChar = true;
            this.m_txtPassword.TextChanged += new System.EventHandler(this.m_txtPassword_TextChanged);
            this.m_txtPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_txtPassword_KeyPress);
            // 
            // m_lblCorrectPassword
            // 
            this.m_lblCorrectPassword.BackColor = System.Drawing.Color.Transparent;
            this.m_lblCorrectPassword.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblCorrectPassword.ForeColor = System.Drawing.Color.Red;
            this.m_lblCorrectPassword.Location = new System.Drawing.Point(105, 171);
            this.m_lblCorrectPassword.Name = "m_lblCorrectPassword";
            this.m_lblCorrectPassword.Size = new System.Drawing.Size(269, 36);
            this.m_lblCorrectPassword.TabIndex = 8;
            this.m_lblCorrectPassword.Text = "Your account is locked out.\r\nPlease contact your network administrator.";
            // 
            // m_lblPassword
            // 
            this.m_lblPassword.AutoSize = true;
            this.m_lblPassword.BackColor = System.Drawing.Color.Transparent;
            this.m_lblPassword.Font = new System.Drawing.Font("Trebuchet MS", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblPassword.ForeColor = System.Drawing.Color.Black;
            this.m_lblPassword.Location = new System.Drawing.Point(101, 104);
            this.m_lblPassword.Name = "m_lblPassword";
            this.m_lblPassword.Size = new System.Drawing.Size(70, 20);
            this.m_lblPassword.TabIndex = 10;
            this.m_lblPassword.Text = "Password";
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnCancel.ForeColor = System.Drawing.Color.Black;
            this.m_btnCancel.Location = new System.Drawing.Point(302, 262);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 21);
            this.m_btnCancel.TabIndex = 6;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_btnOK
            // 
            this.m_btnOK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnOK.ForeColor = System.Drawing.Color.Black;
            this.m_btnOK.Location = new System.Drawing.Point(217, 262);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Size = new System.Drawing.Size(75, 21);
            this.m_btnOK.TabIndex = 5;
            this.m_btnOK.Text = "OK";
            this.m_btnOK.UseVisualStyleBackColor = true;
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.BackgroundImage = global::SyraRia.AUTH.Properties.Resources.Padlock;
            this.panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.panel2.Location = new System.Drawing.Point(51, 89);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(48, 44);
            this.panel2.TabIndex = 3;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Transparent;
            this.panel3.BackgroundImage = global::SyraRia.AUTH.Properties.Resources.RenviNiaSwirl;
            this.panel3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.panel3.Location = new System.Drawing.Point(22, 262);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(32, 35);
            this.panel3.TabIndex = 11;			
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(51, 272);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(129, 15);
            this.label1.TabIndex = 12;
            this.label1.Text = " RenviNia SyraRia";
            // 
            // m_lblVerifyIdentity
            // 
            this.m_lblVerifyIdentity.Font = new System.Drawing.Font("Arial", 12.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblVerifyIdentity.Location = new System.Drawing.Point(22, 0);
            this.m_lblVerifyIdentity.Name = "m_lblVerifyIdentity";
            this.m_lblVerifyIdentity.Size = new System.Drawing.Size(352, 51);
            this.m_lblVerifyIdentity.TabIndex = 9;
            this.m_lblVerifyIdentity.Text = "Enter your new windows password";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.m_lblVerifyIdentity);
            this.panel1.ForeColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(0, 31);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(400, 52);
            this.panel1.TabIndex = 0;
            // 
            // VerifyUC2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::SyraRia.AUTH.Properties.Resources.WarningBackground;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.m_lblPassword);
            this.Controls.Add(this.m_lblCorrectPassword);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_txtPassword);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "VerifyUC2";
            this.Size = new System.Drawing.Size(400, 300);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
