/*
 * A Windows Forms reading panel paints a string-table message and a progress bar image over a
 * warning background, then raises TimerCompleted about two seconds after StartTimer. The message
 * is read once in the constructor, and OnPaintBackground draws from that stored text. The
 * pool-thread Elapsed callback disables the timer and marshals close to the UI thread, where the
 * handler is removed and the event raised.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Threading;
using System.Timers;
using System.Windows.Forms;

namespace SyraRia.AUTH
{
    public class ReadingUC2 : UserControl
    {

        private System.ComponentModel.IContainer components = null;
        private System.Timers.Timer m_tTimer;
        public event GUIDelayDelegate TimerCompleted;
        string m_strMessage;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReadingUC2));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = SyraRia.AUTH.Properties.Resources.WarningBackground;
            this.Name = "ReadingUC2";
            this.ResumeLayout(false);

        }

        public ReadingUC2()
        {
            InitializeComponent();

            m_tTimer = new System.Timers.Timer(2000.0f);
            m_strMessage = SolutionStrings.m_TSAUTH_RUC2_lblReading;
        }

        public void StartTimer()
        {
            m_tTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnTimerEvent);
            m_tTimer.Enabled = true;
            m_tTimer.Start();
        }

        public void OnTimerEvent(Object source, EventArgs e)
        {
            this.m_tTimer.Enabled = false; // turn off
            // When InvokeRequired is false, close is not posted and TimerCompleted is not raised.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new GUIDelayDelegate(close));
            }
        }

        public void close()
        {
            m_tTimer.Elapsed -= new System.Timers.ElapsedEventHandler(this.OnTimerEvent);
            if (TimerCompleted != null) TimerCompleted();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
			Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighSpeed;
			g.PixelOffsetMode = PixelOffsetMode.HighSpeed;

			Font fnt = new Font("Trebuchet MS", 15, FontStyle.Bold);
			SizeF sfMessage = g.MeasureString(m_strMessage, fnt);
			// The message is centred but never starts left of 60: a 500-wide control with a
			// 200-wide message gives x = 150, while a 150-wide control gives -25, clamped to 60.
			float x =	(this.Width - sfMessage.Width) * 0.5f;
			if (x < 60)	x = 60;
			RectangleF rect = new RectangleF(x, 80, 280, 100);
			g.DrawString(m_strMessage, fnt, new SolidBrush(Color.Black), rect);
            g.DrawImage(SyraRia.AUTH.Properties.Resources.progressbar, 70, 200, 250, 14);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            // Any exception from base handle creation is swallowed.
            try
            {
                base.OnHandleCreated(e);
            }
            catch
            {
            }
        }
    }
}
