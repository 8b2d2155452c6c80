/*
 * Displays a themed message box whose text comes from the Message dependency property, and raises
 * a bubbling ClickOk routed event so a parent can react, for example by removing this control. The
 * constructor first applies localized strings, then merges a per-user theme dictionary looked up
 * from the enrollment datastore. Each of these steps swallows its own exceptions, so a failure
 * leaves the XAML defaults in place. A finalizer clears the element and merged resources.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Windows.Controls;
using SyraRia.TBAUtilities;
using System.Resources;

using StringTable = System.Collections.Generic.Dictionary<string, string>;

using Status = System.Windows.Controls.Button;
using SyraRia.EDS;
using System.Runtime.CompilerServices;
using SyraRia.ENRL;


namespace SyraRia.SharedResources
{
    /// <summary>
    /// Display an error message. And can remove parent UI.
    /// Event: ClickOk
    /// </summary>
    public partial class SyraRiaMessgaeBoxUC : UserControl
    {

        public EventHandler<EventArgs> AgendaSelected;

        public SyraRiaMessgaeBoxUC()
        {
            string _theme;
            // Localized strings can only be applied once InitializeComponent has created the named
            // elements btnOK1, txtMsg and LaunchRoot's children.
            InitializeComponent();
            try
            {
                ProjectGlobal.LoadStrings(LayoutRoot);
                Mui.SetString(this.btnOK1, 301);
                Mui.SetString(this.txtMsg, 146);
            }
            catch (Exception)
            {

            }

            try
            {
                // Theme Support
                string _user = System.Environment.UserName;
                string _domain = System.Environment.UserDomainName;
                _theme = SyraRia.EDS.CEnrollmentDatastore.GetInstance().GetTheme(_user, _domain);
                // A user with no stored theme gets the RenviNia theme instead.
                if (_theme == "")
                {
                    _theme = "RenviNia";
                }

                System.Uri rd;
                // Relative pack URI into this assembly's Themes folder. A missing file for the
                // chosen theme throws, and the catch leaves the control unthemed.
                rd = new System.Uri("/SyraRia.SharedResources;component/Themes/" + _theme + ".xaml", UriKind.Relative);
                // Merged into this control's own resources, so the theme affects only this
                // control's subtree.
                this.Resources.MergedDictionaries.Add(Application.LoadComponent(rd) as ResourceDictionary);
            }
            catch (Exception)
            {

            }

            // Loaded and Unloaded both forward to the empty hook methods below.
            this.Loaded +=
            (object e, RoutedEventArgs n) =>
            {
                SyraRiaMessgaeBoxUCLoaded();
            };


            this.Unloaded +=
            (object e, RoutedEventArgs n) =>
            {
                SyraRiaMessgaeBoxUCUnloaded();
            };

        }

        ~SyraRiaMessgaeBoxUC()
        {
            // Everything here is wrapped in a catch, so nothing can escape from the finalizer.
            try
            {
                btnOK1.Resources.Clear();
                txtMsg.Resources.Clear();
                GC.Collect();
                if (Resources.MergedDictionaries.Count > 0)
                {
                    Resources.MergedDictionaries.Clear();
                }
                GC.Collect();
            }
            catch (Exception)
            {

            }
        }

        void SyraRiaMessgaeBoxUCLoaded()
        {
        }
        void SyraRiaMessgaeBoxUCUnloaded()
        {
        }

        #region Interop
        /// <summary>
        /// Setting Message triggers ChangeMessageText, which keeps txtMsg in step with the
        /// property.
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
             DependencyProperty.Register("Message", typeof(string), typeof(SyraRiaMessgaeBoxUC),
                 new FrameworkPropertyMetadata(new PropertyChangedCallback(ChangeMessageText)));

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }


        /// <summary>
        /// Convert.ToString turns a null new value into an empty string, so clearing Message blanks
        /// the text.
        /// </summary>
        private static void ChangeMessageText(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as SyraRiaMessgaeBoxUC).txtMsg.Text = Convert.ToString(e.NewValue);
        }

        #region Routed Event Handling (Button.Click Event)

        /// <summary>
        /// Add and Remove ClickOk event handler
        /// </summary>
        public event RoutedEventHandler ClickOk
        {
            add { AddHandler(ClickOkEvent, value); }
            remove { RemoveHandler(ClickOkEvent, value); }
        }

        /// <summary>
        /// Routed Event : ClickOk
        /// </summary>
        public static readonly RoutedEvent ClickOkEvent =
            EventManager.RegisterRoutedEvent("ClickOk", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(SyraRiaMessgaeBoxUC));

        /// <summary>
        /// Raises the ClickOk event (using the RoutedEvent pattern)
        /// When this event is received the parent UserControl may then remove the user control from display.
        /// </summary>
        public void OnClick_OK(object sender, RoutedEventArgs e)
        {
            // The event is raised on the button with this control as source. Because the strategy
            // is Bubble, it travels up from btnOK1 through this control to its ancestors, where
            // ClickOk handlers run.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ClickOkEvent, this);
            btnOK1.RaiseEvent(newEventArgs);
        }

        #endregion
        #endregion Interop
    }
}
