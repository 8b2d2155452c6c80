/*
 * A WPF user control that lays out several docks (message, progress, video, OTP) side by side in
 * an animated horizontal scroll viewer. It picks which dock is on screen through the View
 * dependency property, whose change callback works out the scroll offset of the target dock. The
 * ShowMessage overloads set the message text, sometimes with a shared help hyperlink appended, and
 * turn the buttons on or off from flag bits. They also start timers that later hide the message,
 * swap in a queued one, or replace a swipe error with the slide prompt. Clicking the hyperlink
 * plays an enrollment video, and the media events return View to Message. The noStopMessaging
 * field decides whether switching to the video stops the message timers or only collapses the
 * message dock.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace SyraRia.Controls
{
    /// <summary>
    /// Interaction logic for DetailViewer.xaml
    /// </summary>
    public partial class DetailViewer : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to true; the change callback shows or hides the horizontal scroll bar to match.
        /// </summary>
        public static readonly DependencyProperty ScrollEnabledProperty = DependencyProperty.Register("ScrollEnabled", typeof(bool), typeof(DetailViewer), new UIPropertyMetadata(true, OnScrollEnabledChangedCallback));
        /// <summary>
        /// Defaults to Message. The callback only runs when the value actually changes, which is
        /// why callers set UnSet first and then the real state to force a re-scroll.
        /// </summary>
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register("View", typeof(ViewState), typeof(DetailViewer), new UIPropertyMetadata(ViewState.Message, OnViewChangedCallback));
        /// <summary>
        /// Filled with an "as" cast in the constructor, so it is null when the application's main
        /// window is some other type; the hide timer's Tick handler dereferences it.
        /// </summary>
        private MainWindow _MainWindow;
        private DispatcherTimer _HideMessageTimer;
        private DispatcherTimer _NextMessageTimer;
        DispatcherTimer _ErrorMessageTimer;
        /// <summary>
        /// Text shown when _NextMessageTimer fires; ShowMessage sets it and _StopAndHideMessaging
        /// clears it.
        /// </summary>
        private string _NextMessage;
        /// <summary>
        /// Set to true by hyperlink_Click before the video starts. It is cleared when the video
        /// ends, fails or the return button is pressed.
        /// </summary>
        private bool noStopMessaging;
        /// <summary>
        /// One hyperlink instance is reused across messages; its inlines are cleared and rebuilt
        /// each time it is appended to _MessageText.
        /// </summary>
        Hyperlink hyperlink = new Hyperlink();

        public bool ScrollEnabled
        {
            get { return (bool)GetValue(ScrollEnabledProperty); }
            set { SetValue(ScrollEnabledProperty, value); }
        }

        private static void OnScrollEnabledChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DetailViewer control = d as DetailViewer;
            if (control != null)
                control._AnimatedScrollViewer.HorizontalScrollBarVisibility = (bool)e.NewValue ? ScrollBarVisibility.Visible : ScrollBarVisibility.Hidden;
        }

        public ViewState View
        {
            get { return (ViewState)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        /// <summary>
        /// Message makes the message dock visible, but an empty message text collapses it whatever
        /// the new state is. Each state except UnSet then names a dock to scroll to, and UnSet
        /// performs no scroll at all.
        /// </summary>
        private static void OnViewChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as DetailViewer;

            if (control != null)
            {
                var viewState = (ViewState)e.NewValue;

                if (viewState == ViewState.Message)
                    control._MessageDock.Visibility = System.Windows.Visibility.Visible;

                if (string.IsNullOrEmpty(control._MessageText.Text))
                    control._MessageDock.Visibility = System.Windows.Visibility.Collapsed;

                FrameworkElement scrollTarget = null;

                switch (viewState)
                {
                    case ViewState.Message: scrollTarget = control._MessageDock; break;
                    // Before scrolling to the video, the message timers are stopped, unless
                    // noStopMessaging is set, in which case the message dock is only collapsed.
                    case ViewState.Video: control._StopAndHideMessaging(control.noStopMessaging); scrollTarget = control._VideoDock; break;
                    case ViewState.OTPMessage: scrollTarget = control._OTPDock; break;
                }

                if (scrollTarget != null)
                    control.ScrollToPage(scrollTarget);
            }
        }

        /// <summary>
        /// The timers are not null once the constructor has run, so this branch stops both, drops
        /// any queued message and calls HideMessage(false). That call replaces the text with the
        /// default hint rather than leaving it blank.
        /// </summary>
        private void _StopAndHideMessaging(bool stopMessaging)
        {
            if (!noStopMessaging)
            {
                bool timerStopped = false;

                if (_HideMessageTimer != null)
                {
                    _HideMessageTimer.Stop();

                    timerStopped = true;
                }

                if (_NextMessageTimer != null)
                {
                    _NextMessageTimer.Stop();

                    timerStopped = true;
                }

                _NextMessage = string.Empty;

                if (timerStopped)
                    HideMessage(false);
            }
            else
            {
                // The hide and next timers keep running here, so a pending message can still
                // appear after the video.
                _MessageDock.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The offset is the summed ActualWidth of the visible children that come before the
        /// target; collapsed children take no space and are skipped. Example: Message 600 wide,
        /// Video collapsed, target OTP gives 600. If the target is not a child, every visible width
        /// is summed.
        /// </summary>
        private void ScrollToPage(FrameworkElement scrollTarget)
        {
            double scrollDistance = 0;

            foreach (FrameworkElement element in _DockScrollPanel.Children)
            {
                if (element == scrollTarget)
                    break;
                else if (element.Visibility != Visibility.Collapsed)
                    scrollDistance += element.ActualWidth;
            }

            _AnimatedScrollViewer.AnimateScroll(scrollDistance, _AnimatedScrollViewer.VerticalOffset);
        }

        public event ButtonClickedEvent OnButtonClickedEvent;

        /// <summary>
        /// Locks on the clicked button and raises the event only when there is a subscriber and the
        /// button is still visible.
        /// </summary>
        private void _MessageButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;

            lock (sender as Button)
            {
                button = sender as Button;

                if ((OnButtonClickedEvent != null) && (button.Visibility == Visibility.Visible))
                {
                    // Collapse the button immediately to avoid double firing events
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new SetCollapsedDelegate(SetCollapsed), button);

                    // The button is already collapsed by the synchronous Send-priority invoke
                    // above, so a second click that arrives later finds it collapsed and is
                    // ignored.
                    OnButtonClickedEvent(sender as Button);
                }
            }
        }

        private delegate void SetCollapsedDelegate(UIElement element);

        private void SetCollapsed(UIElement element)
        {
            element.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The main window is read before InitializeComponent. The error timer gets a fixed
        /// 7-second interval; the hide and next timers get their interval from ShowMessage each
        /// time it starts them.
        /// </summary>
        public DetailViewer()
        {
            _MainWindow = Application.Current.MainWindow as MainWindow;

            InitializeComponent();

            _MediaElement.MediaOpened += new RoutedEventHandler(_MediaElement_MediaOpened);
            _MediaElement.MediaFailed += new EventHandler<ExceptionRoutedEventArgs>(_MediaElement_MediaFailed);
            _MediaElement.MediaEnded += new RoutedEventHandler(_MediaElement_MediaEnded);
            _AnimatedScrollViewer.SizeChanged += new SizeChangedEventHandler(_AnimatedScrollViewer_SizeChanged);
            _AnimatedScrollViewer.ScrollChanged += new ScrollChangedEventHandler(_AnimatedScrollViewer_ScrollChanged);

            _HideMessageTimer = new DispatcherTimer();
            _HideMessageTimer.Tick += new EventHandler(_HideMessageTimer_Tick);
            _NextMessageTimer = new DispatcherTimer();
            _NextMessageTimer.Tick += new EventHandler(_NextMessageTimer_Tick);
            _ErrorMessageTimer = new DispatcherTimer();
            _ErrorMessageTimer.Interval = TimeSpan.FromSeconds(7);
            _ErrorMessageTimer.Tick += new EventHandler(_ErrorMessageTimer_Tick);

            // Subscribes to a static event on FingerDragTargetAdvisor so that dropping a shortcut
            // can dismiss the quick-launch prompt.
            Hand.FingerDragTargetAdvisor.OnShortcutItemDropped += new Hand.FingerDragTargetAdvisor.ShortcutItemDropped(FingerDragTargetAdvisor_OnShortcutItemDropped);
            hyperlink.MouseEnter += new System.Windows.Input.MouseEventHandler(hyperlink_MouseEnter);
            hyperlink.MouseLeave += new System.Windows.Input.MouseEventHandler(hyperlink_MouseLeave);
            hyperlink.Click += new RoutedEventHandler(hyperlink_Click);

        }
        /// <summary>
        /// Fires 7 seconds after a swipe error message. It replaces the error with the slide-finger
        /// prompt followed by the help hyperlink, then stops itself so it fires once per start.
        /// </summary>
        private void _ErrorMessageTimer_Tick(object sender, EventArgs e)
        {
            
            if(hyperlink.Inlines.Count>0)
            {
                hyperlink.Inlines.Clear();
            }

            hyperlink.Inlines.Add(SyraRia.Properties.Resources.txtEnrollHelp);
            hyperlink.TextDecorations = null;
            hyperlink.Foreground = Brushes.Red;

            _MessageText.Inlines.Clear();
            _MessageText.Inlines.Add(SyraRia.Properties.Resources.txtSlideTheSelectedFinger);
            _MessageText.Inlines.Add(hyperlink);

            _ErrorMessageTimer.Stop();
        }

        /// <summary>
        /// Compares the whole current text to the add-quick-launch resource, so the combined text
        /// that HideMessage builds when a sensor is connected does not match.
        /// </summary>
        private void FingerDragTargetAdvisor_OnShortcutItemDropped(Data.ShortcutItem item)
        {
            if (_MessageText.Text == SyraRia.Properties.Resources.txtAddQuickLaunch)
            {
                HideMessage();
            }
        }

        /// <summary>
        /// Stops the hide and next timers when the control is finalized.
        /// </summary>
        ~DetailViewer()
        {
            if (_HideMessageTimer != null)
            {
                _HideMessageTimer.Stop();
            }

            if (_NextMessageTimer != null)
            {
                _NextMessageTimer.Stop();
            }
        }
        /// <summary>
        /// Scrolls to whole-page offsets. Example: page 2 with a 500-wide viewport gives offset
        /// 1000.
        /// </summary>
        private void _ScrollPageController_OnSelectedPageChanged(int newPage)
        {
            _AnimatedScrollViewer.AnimateScroll(_AnimatedScrollViewer.ActualWidth * newPage, _AnimatedScrollViewer.VerticalOffset);
        }

        /// <summary>
        /// Resets View to UnSet so the next assignment of any real state raises the change callback
        /// again. It then snaps the offset down to a page boundary. Example: width 500 and offset
        /// 730 give page 1, so the offset becomes 500.
        /// </summary>
        private void _AnimatedScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            View = ViewState.UnSet;

            if (_AnimatedScrollViewer.ActualWidth != 0)
            {
                double totalPages = _AnimatedScrollViewer.ExtentWidth / _AnimatedScrollViewer.ActualWidth;
                int currentPage = (int)(_AnimatedScrollViewer.HorizontalOffset / _AnimatedScrollViewer.ActualWidth);

                _AnimatedScrollViewer.ScrollToHorizontalOffset(currentPage * _AnimatedScrollViewer.ActualWidth);
            }
        }

        /// <summary>
        /// Keeps the same page across a resize. Example: previous width 400 and offset 800 give
        /// page 2; with a new width of 600 the offset becomes 1200. With no previous width, as on
        /// first layout, it goes to page 0.
        /// </summary>
        private void _AnimatedScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            int currentPage = 0;

            if (e.PreviousSize.Width > 0)
                currentPage = (int)(_AnimatedScrollViewer.HorizontalOffset / e.PreviousSize.Width);

            _AnimatedScrollViewer.ScrollToHorizontalOffset(currentPage * e.NewSize.Width);
        }

        #region Media Player

        /// <summary>
        /// Clearing Source first makes setting the same path again reload the media. The path is
        /// taken as relative.
        /// </summary>
        public void PlayMedia(string mediaPath)
        {
            _MediaElement.Source = null;
            _MediaElement.Source = new Uri(mediaPath, UriKind.Relative);
            _MediaElement.Play();
        }

        /// <summary>
        /// The end, failure and return-button handlers all collapse the video dock, clear
        /// noStopMessaging and go back to the message view.
        /// </summary>
        private void _MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Media Ended");
            _VideoDock.Visibility = Visibility.Collapsed;
            noStopMessaging = false;
            View = ViewState.Message;
        }

        private void _MediaElement_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            Console.WriteLine(e.ErrorException.Message);
            _VideoDock.Visibility = Visibility.Collapsed;
            noStopMessaging = false;
            View = ViewState.Message;
        }

        /// <summary>
        /// Setting View to Video scrolls to the video dock. When the video was started from the
        /// hyperlink, noStopMessaging is already true, so the message dock is only collapsed.
        /// </summary>
        private void _MediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Media Opened");
            _VideoDock.Visibility = Visibility.Visible;
            View = ViewState.Video;
        }

        #endregion

        #region OTP messages
        /// <summary>
        /// true shows the OTP dock and scrolls to it; false collapses it and returns to the message
        /// view.
        /// </summary>
        public void ShowOTPMessage(bool visible)
        {
            if (visible)
            {
                _OTPDock.Visibility = Visibility.Visible;
                View = ViewState.OTPMessage;
            }
            else
            {
                _OTPDock.Visibility = Visibility.Collapsed;
                View = ViewState.Message;
            }
        }
        #endregion

        #region Progress
        /// <summary>
        /// Shows the value as text, for example 42.5 becomes "42.5%". Each call makes its own
        /// one-second timer that replaces the processing text once and stops itself. The
        /// UnSet-then-Message pair forces the scroll back to the message dock.
        /// </summary>
        internal void SetProgress(double progress)
        {
            _ProgressDock.Visibility = Visibility.Visible;

            _Progress.Value = progress;
            _ProgressValue.Text = progress.ToString() + "%";

            DispatcherTimer processTimer = new DispatcherTimer();
            processTimer.Interval = TimeSpan.FromSeconds(1.0);
            processTimer.Tick += new EventHandler(processTimer_Tick);

            // Initial Text to Show Processing..
            _ProcessingText.Text = SyraRia.Properties.Resources.txtProcessing;
            processTimer.Start();
            View = ViewState.UnSet;
            View = ViewState.Message;
        }

        public void processTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer processTimer = sender as DispatcherTimer;
            if (processTimer != null)
                processTimer.Stop();

            _ProcessingText.Text = SyraRia.Properties.Resources.textSwipefinger;
        }
        #endregion
        #region Messages

        /// <summary>
        /// After resetting the message, it asks the main window's hand and hot-key controls to
        /// refresh their descriptions.
        /// </summary>
        private void _HideMessageTimer_Tick(object sender, EventArgs e)
        {
            HideMessage();
            _HideMessageTimer.Stop();
            _MainWindow._HandControl.updateFingerControlDescription();
            _MainWindow._HotKeyControl.updateHotKeyControlDescription();
        }

        internal void HideMessage()
        {
            HideMessage(true);
        }

        /// <summary>
        /// The text is not left blank. It is replaced by a default hint that depends on
        /// MainWindow._sensorConnected, shown with no flags and no duration, so every button is
        /// collapsed and no timer is started.
        /// </summary>
        internal void HideMessage(bool switchView)
        {
            _MessageText.Text = string.Empty;
            if (MainWindow._sensorConnected)
            {
                String msg = SyraRia.Properties.Resources.txtSecureWithSensor + " " +  SyraRia.Properties.Resources.txtAddQuickLaunch;
                ShowMessage(msg, DetailViewer.MessageFlags.None);
            }
            else
            {
                String msg = SyraRia.Properties.Resources.txtQuickLaunchHint;
                ShowMessage(msg, DetailViewer.MessageFlags.None);
            }

        }

        /// <summary>
        /// ShowMessage stops this timer first, so the queued message is shown only once and with no
        /// buttons.
        /// </summary>
        private void _NextMessageTimer_Tick(object sender, EventArgs e)
        {
            ShowMessage(_NextMessage, MessageFlags.None);
        }

        /// <summary>
        /// A zero duration means the message stays until something replaces it.
        /// </summary>
        internal void ShowMessage(string messageText, MessageFlags flags)
        {
            ShowMessage(messageText, flags, TimeSpan.FromTicks(0));
        }
        internal void ShowMessage(string messageText, MessageFlags flags, TimeSpan duration)
        {
            ShowMessage(messageText, flags, duration, string.Empty);
        }

        /// <summary>
        /// noStopMessaging is set before playback so that the switch to the Video view keeps the
        /// message timers running. The clip is chosen by whether the device description contains
        /// "Mini".
        /// </summary>
        public void hyperlink_Click(object sender, RoutedEventArgs e)
        {
            noStopMessaging = true;
            SyraRia.Util.BioLayConvert.sBIO_DEVICE_UNIT_INORMATION deviceInfo;
            SyraRia.Util.BioLayConvert.GetDeviceInfo(out deviceInfo);
            if (deviceInfo.deviceDescription.Contains("Mini"))
            {
                PlayMedia("Resources\\Video\\mini.wmv");
            }
            else
            {
                PlayMedia("Resources\\Video\\Enrollment.wmv");
            }
        }

        /// <summary>
        /// The hyperlink is underlined only while the mouse is over it.
        /// </summary>
        public void hyperlink_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            hyperlink.TextDecorations = TextDecorations.Baseline;
        }
        public void hyperlink_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            hyperlink.TextDecorations = null;
        }
        /// <summary>
        /// Both timers are stopped first so that an earlier pending hide or queued message cannot
        /// overwrite this one. The slide-finger prompt gets the help hyperlink appended; any other
        /// text is set as plain text.
        /// </summary>
        internal void ShowMessage(string messageText, MessageFlags flags, TimeSpan duration, string nextMessage)
        {
            _HideMessageTimer.Stop();
            _NextMessageTimer.Stop();

            if (messageText == SyraRia.Properties.Resources.txtSlideTheSelectedFinger)
            {
                if (hyperlink.Inlines.Count > 0)
                {
                    hyperlink.Inlines.Clear();
                }
                
                hyperlink.Inlines.Add(SyraRia.Properties.Resources.txtEnrollHelp);
                hyperlink.TextDecorations = null;
                hyperlink.Foreground = Brushes.Red;

                _MessageText.Inlines.Clear();
                _MessageText.Inlines.Add(messageText);
                _MessageText.Inlines.Add(hyperlink);
            }
            else
            {
                _MessageText.Text = messageText;
            }
            // Any swipe error starts the 7-second error timer and also gets the hyperlink. Any
            // other message stops that timer, so a later message cancels the pending swap to the
            // slide prompt.
            if(messageText == SyraRia.Properties.Resources.txtErrorSwipeTooHigh ||
                messageText == SyraRia.Properties.Resources.txtErrorSwipeTooHigh ||
                messageText == SyraRia.Properties.Resources.txtErrorSwipeTooLow ||
                messageText == SyraRia.Properties.Resources.txtErrorSwipeFarLeft ||
                messageText == SyraRia.Properties.Resources.txtErrorSwipeFarRight ||
                messageText == SyraRia.Properties.Resources.txtErrorSwipeTooFast ||
                messageText == SyraRia.Properties.Resources.txtErrorSwipeTooSlow ||
                messageText == SyraRia.Properties.Resources.txtErrorSwipeDefault ||
                messageText == SyraRia.Properties.Resources.txtErrorSwipeTooShort)
            {
                _ErrorMessageTimer.Start();
                
                if (hyperlink.Inlines.Count > 0)
                {
                    hyperlink.Inlines.Clear();
                }

                hyperlink.Inlines.Add(SyraRia.Properties.Resources.txtEnrollHelp);
                hyperlink.TextDecorations = null;
                hyperlink.Foreground = Brushes.Red;

                _MessageText.Inlines.Clear();
                _MessageText.Inlines.Add(messageText);
                _MessageText.Inlines.Add(hyperlink);
            }
            else
            {
                _ErrorMessageTimer.Stop();
            }
            // Each button's visibility comes from its flag bit. Example: Yes|Back (5) shows Back
            // and Yes and collapses Next and Cancel.
            _BackButton.Visibility = ((flags & MessageFlags.Back) == MessageFlags.Back) ? Visibility.Visible : Visibility.Collapsed;

            _NextButton.Visibility = ((flags & MessageFlags.Next) == MessageFlags.Next) ? Visibility.Visible : Visibility.Collapsed;
            // Focus moves to each visible button in turn (Next, Yes, Cancel), so the last visible
            // one keeps it. Example: Yes|Cancel leaves focus on Cancel.
            if (_NextButton.Visibility == Visibility.Visible)
            {
                _NextButton.Focusable = true;
                _NextButton.Focus();
            }
            else
            {
                _NextButton.Focusable = false;
            }

            _YesButton.Visibility = ((flags & MessageFlags.Yes) == MessageFlags.Yes) ? Visibility.Visible : Visibility.Collapsed;
            if (_YesButton.Visibility == Visibility.Visible)
            {
                _YesButton.Focusable = true;
                _YesButton.Focus();
            }
            else
            {
                _YesButton.Focusable = false;
            }

            _ProgressDock.Visibility = ((flags & MessageFlags.Progress) == MessageFlags.Progress) ? Visibility.Visible : Visibility.Collapsed;

            _CancelButton.Visibility = ((flags & MessageFlags.Cancel) == MessageFlags.Cancel) ? Visibility.Visible : Visibility.Collapsed;
            if (_CancelButton.Visibility == Visibility.Visible)
            {
                _CancelButton.Focusable = true;
                _CancelButton.Focus();
            }
            else
            {
                _CancelButton.Focusable = false;
            }

            // When Yes and Back are both set, an unrequested NoThanks button is Hidden instead of
            // Collapsed, so it still takes up layout space.
            if (((flags & MessageFlags.Yes) == MessageFlags.Yes) && ((flags & MessageFlags.Back) == MessageFlags.Back))
            {
                _NoThanksButton.Visibility = ((flags & MessageFlags.NoThanks) == MessageFlags.NoThanks) ? Visibility.Visible : Visibility.Hidden;
            }
            else
            {
                _NoThanksButton.Visibility = ((flags & MessageFlags.NoThanks) == MessageFlags.NoThanks) ? Visibility.Visible : Visibility.Collapsed;
            }


            // Forces the change callback even when the view is already Message, so the scroller
            // returns to the message dock.
            View = ViewState.UnSet;
            View = ViewState.Message;

            // A nonzero duration with no next message starts the hide timer; otherwise the next
            // message is queued. Example: 3 s with a next message shows it after 3 s.
            if (duration.Ticks != 0)
            {
                if (string.IsNullOrEmpty(nextMessage))
                {
                    _HideMessageTimer.Interval = duration;
                    _HideMessageTimer.Start();
                }
                else
                {
                    _NextMessageTimer.Interval = duration;
                    _NextMessage = nextMessage;
                    _NextMessageTimer.Start();
                }
            }
        }
        #endregion
        #region Page Navigation
        /// <summary>
        /// Both page buttons move by one viewport width, and the ScrollChanged handler snaps the
        /// result to a page boundary.
        /// </summary>
        private void _PageLeftButton_Click(object sender, RoutedEventArgs e)
        {
            _AnimatedScrollViewer.AnimateScroll(_AnimatedScrollViewer.HorizontalOffset - _AnimatedScrollViewer.ActualWidth, _AnimatedScrollViewer.VerticalOffset);
        }

        private void _PageRightButton_Click(object sender, RoutedEventArgs e)
        {
            _AnimatedScrollViewer.AnimateScroll(_AnimatedScrollViewer.HorizontalOffset + _AnimatedScrollViewer.ActualWidth, _AnimatedScrollViewer.VerticalOffset);
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Exceptions thrown by PropertyChanged handlers are caught and discarded here.
        /// </summary>
        internal void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                try
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(info));
                }
                catch (Exception ex)
                {
                }
            }
        }

        #endregion

        private void _ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            _VideoDock.Visibility = Visibility.Collapsed;
            noStopMessaging = false;
            View = ViewState.Message;
        }

        public delegate void ButtonClickedEvent(Button button);

        /// <summary>
        /// The values are distinct powers of two so they can be ORed together. NextIcon is not read
        /// anywhere in this control.
        /// </summary>
        [Flags]
        internal enum MessageFlags : uint
        {
            None = 0,
            Yes = 1,
            Next = 2,
            Back = 4,
            Progress = 8,
            Cancel = 16,
            NoThanks = 32,
            NextIcon = 64
        }

        /// <summary>
        /// UnSet has no dock of its own; it serves as the reset value that lets the next real state
        /// raise the change callback.
        /// </summary>
        public enum ViewState
        {
            Video = 0,
            Message = 1,
            OTPMessage = 2,
            UnSet = 3
        }
    }
}
