/*
 * Shows a user identification panel with a welcome message, user name, website text and user tile
 * image. Each one is fed through a dependency property whose change callback writes the new value
 * straight into a named element. The constructor loads localized strings and merges the user's
 * theme dictionary, swallowing any failure so the control still builds, and the finalizer removes
 * the merged dictionaries again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Timers;
using SyraRia.TBAUtilities;
using SyraRia.EDS;
using SyraRia.ENRL;

namespace SyraRia.SharedResources
{
    /// <summary>
    /// Interaction logic for IdentificationUC.xaml
    /// </summary>
    public partial class IdentificationUC : UserControl
    {
        public IdentificationUC()
        {
            this.InitializeComponent();

            try
            {
                ProjectGlobal.LoadStrings(LayoutRoot);
                Mui.SetString(lblMsg, 280);
            }catch(Exception){}
            
            try
            {
                String userName = Environment.UserName;
                String userDomain = Environment.UserDomainName;
                String theme = CEnrollmentDatastore.GetInstance().GetTheme(userName, userDomain);
                // An empty theme falls back to "RenviNia", as in HelpAndAbout.
                if (theme == "")
                    theme = "RenviNia";
                Uri resourceLocater = new Uri("/SyraRia.SharedResources;component/Themes/" + theme + ".xaml", UriKind.Relative);
                // Unlike HelpAndAbout, dictionaries are added here without clearing first, and a
                // failed theme load leaves the control without theme resources.
                Resources.MergedDictionaries.Add(Application.LoadComponent(resourceLocater) as ResourceDictionary);
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Any exception raised while clearing the dictionaries or collecting is swallowed.
        /// </summary>
        ~IdentificationUC()
        {
            try
            {
                if (Resources.MergedDictionaries.Count > 0)
                    Resources.MergedDictionaries.Clear();
                GC.Collect();
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Change callbacks fire only when the value differs, so the default null never triggers
        /// one. The labels keep their XAML or constructor text until a real value is set.
        /// </summary>
        public static readonly DependencyProperty WelcomeMessageProperty =
            DependencyProperty.Register("WelcomeMessage", typeof(String), typeof(IdentificationUC),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(ChangeMessage)));

        public String WelcomeMessage
        {
            get { return (String)GetValue(WelcomeMessageProperty); }
            set { SetValue(WelcomeMessageProperty, value); }
        }

        /// <summary>
        /// Setting the property to null clears the label. The same holds for
        /// UserName and WebsiteURL.
        /// </summary>
        static void ChangeMessage(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            (sender as IdentificationUC).lblMsg.Content = Convert.ToString(e.NewValue);
        }

        public static readonly DependencyProperty UserNameProperty =
            DependencyProperty.Register("UserName", typeof(String), typeof(IdentificationUC),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(ChangeUserName)));

        public String UserName
        {
            get { return (String)GetValue(UserNameProperty); }
            set { SetValue(UserNameProperty, value); }
        }

        /// <summary>
        /// sender is always an IdentificationUC, because the property is registered only on that
        /// type.
        /// </summary>
        static void ChangeUserName(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            (sender as IdentificationUC).lblUsername.Content = Convert.ToString(e.NewValue);
        }

        public static readonly DependencyProperty WebsiteURLProperty =
            DependencyProperty.Register("WebsiteURL", typeof(String), typeof(IdentificationUC),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(ChangeWebsiteURL)));

        public String WebsiteURL
        {
            get { return (String)GetValue(WebsiteURLProperty); }
            set { SetValue(WebsiteURLProperty, value); }
        }

        /// <summary>
        /// The URL is shown as plain text in txtURL, and nothing in this control opens it.
        /// </summary>
        static void ChangeWebsiteURL(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            (sender as IdentificationUC).txtURL.Text = (Convert.ToString(e.NewValue));
        }

        public static readonly DependencyProperty UserTileImageSourceProperty =
            DependencyProperty.Register("UserTileImageSource", typeof(ImageSource), typeof(IdentificationUC),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(ChangeUserTileImageSource)));

        public ImageSource UserTileImageSource
        {
            get { return (ImageSource)GetValue(UserTileImageSourceProperty); }
            set { SetValue(UserTileImageSourceProperty, value); }
        }

        /// <summary>
        /// Casting null gives null, which clears the image, and registration types the property as
        /// ImageSource, so no other type arrives here.
        /// </summary>
        static void ChangeUserTileImageSource(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            (sender as IdentificationUC).userImage.Source = (ImageSource)e.NewValue;
        }


    }
}
