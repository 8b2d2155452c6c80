using System;
using System.Drawing;
using System.Windows.Forms;

namespace SyraRia.TBAUtilities
{
    internal class CIdentifyUC : UserControl
    {
        private Panel panelUserImage;
        private PictureBox pictureBox4;
        private Panel panel4;
        private Label lblUserName;
        private PictureBox pictureBox1;
        private Label lblMsg;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblMsg = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panelUserImage = new System.Windows.Forms.Panel();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel4.SuspendLayout();
            this.panelUserImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblUserName
            // 
            this.lblUserName.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUserName.Location = new System.Drawing.Point(25, 190);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblUserName.Size = new System.Drawing.Size(347, 25);
            this.lblUserName.TabIndex = 17;
            this.lblUserName.Text = "Domain\\Sam";
            this.lblUserName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblMsg
            // 
            this.lblMsg.AutoSize = true;
            this.lblMsg.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMsg.Location = new System.Drawing.Point(160, 21);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(104, 24);
            this.lblMsg.TabIndex = 14;
            this.lblMsg.Text = "Welcome";
            // 
            // panel4
            // 
            this.panel4.BackColor = Color.Transparent;
            this.panel4.BackgroundImage = global::SyraRia.TBAUtilities.Properties.Resources.panel1_BackgroundImage;
            this.panel4.BackgroundImageLayout = ImageLayout.Center;
            this.panel4.Controls.Add(this.panelUserImage);
            this.panel4.Location = new System.Drawing.Point(120, 67);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(155, 104);
            this.panel4.TabIndex = 18;
            // 
            // panelUserImage
            // 
            this.panelUserImage.BackgroundImageLayout = ImageLayout.Center;
            this.panelUserImage.Controls.Add(this.pictureBox4);
            this.panelUserImage.Location = new System.Drawing.Point(1, 6);
            this.panelUserImage.Name = "panelUserImage";
            this.panelUserImage.Size = new System.Drawing.Size(149, 90);
            this.panelUserImage.TabIndex = 10;
            // 
            // pictureBox4
            // 
            this.pictureBox4.BackColor = Color.Transparent;
            this.pictureBox4.BackgroundImage = global::SyraRia.TBAUtilities.Properties.Resources.enrollment_complete;
            this.pictureBox4.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox4.Location = new System.Drawing.Point(42, 11);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(70, 70);
            this.pictureBox4.TabIndex = 1;
            this.pictureBox4.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox1.Image = SyraRia.TBAUtilities.Properties.Resources.animatedArrow;
            this.pictureBox1.Location = new System.Drawing.Point(123, 15);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(37, 35);
            this.pictureBox1.TabIndex = 16;
            this.pictureBox1.TabStop = false;
            // 
            // CIdentifyUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.BackgroundImage = global::SyraRia.TBAUtilities.Properties.Resources.WarningBackground;
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblMsg);
            this.Name = "CIdentifyUC";
            this.Size = new System.Drawing.Size(400, 300);
            this.panel4.ResumeLayout(false);
            this.panelUserImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;        
        public CIdentifyUC()
        {
            InitializeComponent();
        }
        public void SetUserUI(string strusername,string strdomainname,string strtilepath)
        {
            lblMsg.Text = CMultiLangTBAUtilitiesSloutionStrings.m_TSTBA_CIDLG_Welcome;
            lblUserName.Text = strdomainname + "\\"+ strusername;
            SetTileImage(strtilepath);
        }
        private void SetTileImage(string strpath)
        {
            int iNewWidth = 75;
            int iNewHeight = 75;

            if (!strpath.Equals(""))
            {
                System.Drawing.Image newImage = System.Drawing.Image.FromFile(strpath);
                newImage.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                newImage.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                int iNewHeight2 = newImage.Height * iNewWidth / newImage.Width;
                iNewWidth = newImage.Width * iNewHeight / newImage.Height;
                iNewHeight2 = iNewHeight;

                System.Drawing.Image thumbImage = newImage.GetThumbnailImage(iNewWidth, iNewHeight2, null, System.IntPtr.Zero);
                panelUserImage.BackgroundImage = thumbImage;
                newImage.Dispose();
            }
        }
    }
}
