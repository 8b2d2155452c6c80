using System.Windows.Forms;

namespace SyraRia.TBAUtilities
{
    public class CIdentifyDialog : Form
    {
        private System.Timers.Timer m_tTimer = null;
        public event GUIDelayDelegate TimerCompleted;

        private System.ComponentModel.IContainer components = null;
        private CIdentifyUC identifyUC1;

        public CIdentifyDialog()
        {
            InitializeComponent();
            m_tTimer = new System.Timers.Timer(2000);
        }

        public void SetUserUI(string strusername, string strdomainname, string strtilepath)
        {
            identifyUC1.SetUserUI(strusername, strdomainname, strtilepath);
        }
        public void StartTimer()
        {
            m_tTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerEvent);
            m_tTimer.Enabled = true;
            m_tTimer.Start();
        }
        public void OnTimerEvent(object source, System.EventArgs e)
        {
            m_tTimer.Enabled = false;
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new GUIDelayDelegate(close));
            }
        }
        public void close()
        {
            m_tTimer.Elapsed -= new System.Timers.ElapsedEventHandler(OnTimerEvent);
            TimerCompleted();

        }
        public new virtual DialogResult ShowDialog()
        {
            base.ShowDialog();
            return DialogResult.OK;
        }
        public new virtual void Show()
        {
            this.Visible = false;
            base.Show();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.identifyUC1 = new SyraRia.TBAUtilities.CIdentifyUC();
            this.SuspendLayout();
            // 
            // identifyUC1
            // 
            this.identifyUC1.BackColor = System.Drawing.Color.Transparent;
            this.identifyUC1.BackgroundImage = global::SyraRia.TBAUtilities.Properties.Resources.WarningBackground;
            this.identifyUC1.Location = new System.Drawing.Point(0, 0);
            this.identifyUC1.Name = "identifyUC1";
            this.identifyUC1.Size = new System.Drawing.Size(400, 300);
            this.identifyUC1.TabIndex = 0;
            // 
            // CIdentifyDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(400, 300);
            this.Controls.Add(this.identifyUC1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CIdentifyDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "IdentifyDialog";
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
