using System;
using System.Collections.Generic;
using BioLayerAdapter;

namespace IEWebSiteLogon
{
    /// <summary>
    /// The bridge to the biometric service (BioLayerAdapter): the user's and the sensor's state, the
    /// web profiles and settings it keeps per site (by top-level domain), the logon checks and the
    /// one-time passwords.
    /// </summary>
    public static class BioAdapter
    {
        private static readonly BioLayer s_bioLayer = new BioLayer();

        /// <summary>
        /// The service's reports on a logon, raised on the thread that runs it.
        /// </summary>
        public static event UICallbackEventHandler EventCallback
        {
            add { s_bioLayer.UICallback += value; }
            remove { s_bioLayer.UICallback -= value; }
        }

        /// <summary>
        /// The last two labels of the URL's host, e.g. "login.live.com" gives "live.com".
        /// </summary>
        public static string GetToplevelDomain(string url)
        {
            string[] labels = new Uri(url).Host.Split('.');
            return labels.Length < 2 ? labels[0] : labels[labels.Length - 2] + "." + labels[labels.Length - 1];
        }

        public static bool IsWLOEnalbed(string url)
        {
            return s_bioLayer.IsWLOEnabled(GetToplevelDomain(url));
        }

        /// <summary>
        /// The site is never offered a logon or a save again.
        /// </summary>
        public static void SetNeverForSite(string url)
        {
            s_bioLayer.SetNeverSite(GetToplevelDomain(url));
        }

        public static bool IsProfileExist(string url)
        {
            List<WEBProfile> profiles = new List<WEBProfile>();
            return s_bioLayer.GetWebProfileList(GetToplevelDomain(url), ref profiles) && profiles.Count > 0;
        }

        public static void SetProfileList(string url, List<WEBProfile> profiles)
        {
            s_bioLayer.SetWebProfileList(GetToplevelDomain(url), profiles);
        }

        /// <summary>
        /// Checks the user for a logon to the site; true gives the profile to fill in.
        /// </summary>
        public static bool Logon(string url, ref WEBProfile profile)
        {
            return s_bioLayer.WebLogon(GetToplevelDomain(url), ref profile);
        }

        /// <summary>
        /// Hands the account chosen and the password typed to the logon's check.
        /// </summary>
        public static void VerifyPassword(IntPtr ptrId, string account, string password)
        {
            s_bioLayer.VerifyPassword(ptrId, account, password);
        }

        public static void Cancel(IntPtr ptrId)
        {
            s_bioLayer.Cancel(ptrId);
        }

        public static void AcquireFocus(IntPtr ptrId)
        {
            s_bioLayer.AcquireFocus(ptrId);
        }

        public static void ReleaseFocus(IntPtr ptrId)
        {
            s_bioLayer.ReleaseFocus(ptrId);
        }

        public static bool GetVIPOTP(ref string otp, ref string sot)
        {
            return s_bioLayer.GetVIPOTP(ref otp, ref sot);
        }

        private static WLOStatus Status
        {
            get
            {
                WLOStatus status = new WLOStatus();
                s_bioLayer.GetSetting(ref status);
                return status;
            }
            set { s_bioLayer.SetSetting(value); }
        }

        public static bool SensorConnected { get { return Status.SensorConnected; } }
        public static bool CurrentUserEnrolled { get { return Status.CurrentUserEnrolled; } }
        public static bool IdentityEnrolled { get { return Status.IdentityEnrolled; } }
        public static bool AlwaysRemberWLOPassword { get { return Status.AlwaysRememberPassword; } }

        public static bool DiscoverySuppressed
        {
            get { return Status.DiscoverySuppressed; }
            set { WLOStatus status = Status; status.DiscoverySuppressed = value; Status = status; }
        }

        public static bool ShowGetStartWindow
        {
            get { return Status.ShowGetStartWindow; }
            set { WLOStatus status = Status; status.ShowGetStartWindow = value; Status = status; }
        }
    }
}
