using System;
using System.Windows;
using System.Windows.Forms;

namespace SyraRia.AUTH
{
    /// <summary>
    /// Topmost host that shows one of the reading, verify or try-again user controls at a time and
    /// hides itself when a timed control finishes.
    /// </summary>
    public class DialogContainer2 : Form
    {
        #region "STATE"
        private ReadingUC2 m_objReading;
        private TryAgainUC2 m_objTryAgain;        
        private VerifyUC2 m_dlgVerifyUC;
        private System.ComponentModel.IContainer components;
        #endregion

        #region "PROPERTIES"
        /// <summary>
        /// Gets or sets the VerifyDialog to be shown in the container 
        /// </summary>
        public VerifyUC2 VerifyDialog 
        {
            get   { return m_dlgVerifyUC; }
            set  { m_dlgVerifyUC = value; }
        }
        #endregion

        #region "CONSTRUCTOR"
        public DialogContainer2()
        {
            InitializeComponent();
            // Kept above other windows, centered and out of the taskbar so the prompt stays in
            // front.
            TopMost = true;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;

            m_dlgVerifyUC = new VerifyUC2();
            m_objReading = new ReadingUC2();
            m_objTryAgain = new TryAgainUC2();

            //Adds the EventHadler for the TimerCompleted Event
            m_objReading.TimerCompleted += new GUIDelayDelegate(OnUserControl_TimerCompleted);
            m_objTryAgain.TimerCompleted += new GUIDelayDelegate(OnUserControl_TimerCompleted);
        }
        #endregion

        /// <summary>
        /// Shows the Authentication Dialog on the themes chosen
        /// </summary>
        /// <param name="intUserControl">Themes selected by the User</param>
        public void ShowAuthenticationDialogs(int intUserControl)
        {
            // Clearing first keeps only one user control on the form; OnUserControl_TimerCompleted
            // depends on that to tell which one is showing.
            Controls.Clear();
            // Only Reading gets the 311 x 211 size; every other value, including unknown ones,
            // gets 400 x 300.
            if (intUserControl == (int)AuthDialogs.Reading)
            {
                SetAuthenticationWindowsStyle(AuthDialogs.Reading);
            }
            else
            {
                SetAuthenticationWindowsStyle(AuthDialogs.All);
            }

            // Values other than Reading, VerifyDialog and TryAgainDialog add nothing and leave the form
            // empty.
            switch (intUserControl)
            {
                case (int)AuthDialogs.Reading:
                    Controls.Add(m_objReading);                    
                    //start timer to close the process...
                    m_objReading.StartTimer();
                    break;
                // The verify control has no timer, so it stays until the caller switches or hides
                // the form.
                case (int)AuthDialogs.VerifyDialog:
                    Controls.Add(m_dlgVerifyUC);                                              
                    break;
                case (int)AuthDialogs.TryAgainDialog:
                    Controls.Add(m_objTryAgain);

                    //start timer to close the process...
                    m_objTryAgain.StartTimer();
                    break;
            }             
        }

        /// <summary>
        /// Overloaded method which displays the TryAgain Dialog along with the
        /// specified Message. 
        /// </summary>
        /// <param name="TryAgainUserControl">Form must be set to Behaviour = all to show the 
        /// tryagain dialog</param>
        /// <param name="strMessage"></param>
        public void ShowAuthenticationDialogs(AuthDialogs TryAgainUserControl, string strMessage)
        {
            // Always shows the try-again control with the given message and starts its close
            // timer.
            Controls.Clear();
            SetAuthenticationWindowsStyle(AuthDialogs.All);

            Controls.Add(m_objTryAgain);
            m_objTryAgain.DisplayMessage(strMessage);

            //start timer to close the process...
            m_objTryAgain.StartTimer();                       
        }
       
        /// <summary>
        /// Sets the size of the Dialog to be displayed based on the Authentication
        /// Dialogs chosen 
        /// </summary>
        /// <param name="dialog"></param>
        private void SetAuthenticationWindowsStyle(AuthDialogs dialog)
        {
            if (dialog == AuthDialogs.Reading)
            {
                FormBorderStyle = FormBorderStyle.None;
                this.Width = 311;
                this.Height = 211;
            }
            else if (dialog == AuthDialogs.All)
            {
                FormBorderStyle = FormBorderStyle.None;
                this.Width = 400;
                this.Height = 300;
            }
        }

        /// <summary>
        /// The Delegate for the User Control Event. Hides the Form when the process
        /// is Complete
        /// </summary>
        public void OnUserControl_TimerCompleted()
        {
            // Hides only while a timed control is current, so a timer that fires after the form
            // moved to the verify control leaves the form visible.
            if (Controls.Contains(m_objReading) 
                || Controls.Contains(m_objTryAgain))
            {
                // Hiding keeps the form and its controls alive for the next dialog; nothing is
                // closed or disposed here.
                Visible = false;
            }
        }

        /// <summary>
        /// The Delegate for the Closing Event. Removes the Subscription from
        /// the User Control Events ensuring memeory leak are not passed on
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClosingDialogContainer2(object sender, EventArgs e)
        {
            // A new delegate for the same instance and method compares equal, so this removes the
            // handler added in the constructor.
            m_objReading.TimerCompleted -= new GUIDelayDelegate(OnUserControl_TimerCompleted);
            m_objTryAgain.TimerCompleted -= new GUIDelayDelegate(OnUserControl_TimerCompleted);            
        }

        public void ShowVerifyWindow()
        {
            // Unlike SetAuthenticationWindowsStyle, this leaves the form empty and uses a
            // tool-window border; the caller adds the content.
            Controls.Clear();
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Width = 400;
            this.Height = 300;
        }

        public void ShowReadingWindow()
        {
            Controls.Clear();
            FormBorderStyle = FormBorderStyle.None;
            this.Width = 352;
            this.Height = 290;
        }

        /// <summary>
        /// Overrides the OnHandleCreated to allow eating of Exception. A v2.0.1 Requirement to
        /// allow embedding of the DialogContainer2 into a interface dialog.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            try
            {
                base.OnHandleCreated(e);
            }
            catch {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DialogContainer2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(108, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogContainer2";
            this.ResumeLayout(false);

        }
        
    }
}
