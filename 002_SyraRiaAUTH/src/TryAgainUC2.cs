/*
 * Shows a 400x300 WinForms panel that paints a bold centred heading and a wrapped message over a
 * stretched warning background, then signals completion after a delay. The heading text is fixed
 * at construction, DisplayMessage sets the body text, and StartTimer arms a two-second
 * System.Timers.Timer. The timer's Elapsed handler marshals to the UI thread, where close detaches
 * the handler and raises TimerCompleted.
 */
using System;
using System.Drawing;
using System.Timers;
using System.Drawing.Text;
using System.Windows.Forms;
using System.ComponentModel;
namespace SyraRia.AUTH
{
    public class TryAgainUC2 : System.Windows.Forms.UserControl
    {
        private string m_strTryAgain;
        private string m_strMessage;
        public event GUIDelayDelegate TimerCompleted;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// AutoReset keeps its default, so OnTimerEvent disables the timer itself after the first
        /// tick.
        /// </summary>
        System.Timers.Timer m_tTimer = new System.Timers.Timer(2000);//TryAgain is showedonly for 2 sec

        public TryAgainUC2()
        {
            InitializeComponent();
             m_strTryAgain=SolutionStrings.m_TSAUTH_TG2_lblTryAgain;
            }

        
        public void StartTimer() 
        { 
            // A handler is added on each StartTimer call; close removes one matching subscription.
            m_tTimer.Elapsed+=new ElapsedEventHandler(OnTimerEvent); 
            m_tTimer.Enabled = true; 
            m_tTimer.Start(); 
          }

        public void OnTimerEvent(object source, EventArgs e)
        {
            
            m_tTimer.Enabled = false;
            // Elapsed fires on a thread-pool thread, so close is queued onto the control's thread
            // with BeginInvoke; when no invoke is required, this handler does not call close.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new GUIDelayDelegate(close));
            }
        }

        public void DisplayMessage(string strMessage)
        {
            // Only stores the text; OnPaintBackground draws it when the control next repaints.
            m_strMessage = strMessage;
        }

        public void close()
        {
            m_tTimer.Elapsed -= new ElapsedEventHandler(OnTimerEvent);

            TimerCompleted();
        }

        private void TryAgainUC2_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Text is drawn during the background pass, after base paints the stretched image, so it
        /// sits on top. Heading x is (Width - textWidth) / 2: for a Width of 400 and text 200 wide
        /// that gives 100, at y 100.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
          
            Graphics objGraphics = e.Graphics;
            objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            objGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            objGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;

            System.Drawing.Font oFont = new System.Drawing.Font("Trebuchet MS", 13, FontStyle.Bold);
            SizeF oTextSize = objGraphics.MeasureString(m_strTryAgain, oFont);
            objGraphics.DrawString(m_strTryAgain, oFont, new System.Drawing.SolidBrush(System.Drawing.Color.Black), 0.5F * (Width - oTextSize.Width), 100);
           
            System.Drawing.Font oFont1 = new System.Drawing.Font("Trebuchet MS", 12);
            oTextSize = objGraphics.MeasureString(m_strMessage, oFont1);
            // Centres the message but keeps it at least 60 px from the left edge: text 320 wide in
            // a 400 control gives 40, which is clamped to 60. The text then wraps inside a 280x140
            // box at y 150.
            float MessageOffset = 0.5F * (Width - oTextSize.Width);
            if (MessageOffset < 60)
                MessageOffset = 60;
            RectangleF DisplayRectangle = new RectangleF(MessageOffset, 150, 280, 140);
            objGraphics.DrawString(m_strMessage, oFont1, new SolidBrush(System.Drawing.Color.Black), DisplayRectangle);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            // Any exception raised during handle creation is swallowed.
            try
            {
                base.OnHandleCreated(e);
                
            }
            catch
            {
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
            // TryAgainUC2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::SyraRia.AUTH.Properties.Resources.WarningBackground;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TryAgainUC2";
            this.Size = new System.Drawing.Size(400, 300);
            this.Load += new System.EventHandler(this.TryAgainUC2_Load);
            this.ResumeLayout(false);

        }
    }
}
