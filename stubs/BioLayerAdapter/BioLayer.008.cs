// Stand-in for BioLayerAdapter (the native biometric service), the website-logon calls that 008 makes.
// The service keeps the web profiles it is given and the sites set to never, per top-level domain.
// The user's state (sensor, enrolment, the options, the password a logon check takes, the code the
// VIP credential shows) is given by the caller of the stand-in (a test). A logon reports itself through
// UICallback on the thread that runs it, then takes the passwords typed in the logon bar until one is
// right or it is cancelled; no finger is laid on the sensor here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace BioLayerAdapter
{
	public enum OTPSTATUSType { OTPSTATUSType_Error }

	public enum FingerType { }

	public enum UIFeedbackType
	{
		None, BadSwipe_TooHigh, BadSwipe_TooLow, BadSwipe_TooLeft, BadSwipe_TooRight, BadSwipe_TooFast, BadSwipe_TooSlow,
		BadSwipe_LowQuality, BadSwipe_TooSkewed, BadSwipe_TooShort, BadSwipe_NoMatch, PasswordNoMatch
	}

	public enum UIEventType { UIEVENTTYPE_BIO_INIT_STARTED, UIEVENTTYPE_BIOLAYER_STATUS, UIEVENTTYPE_BIO_INIT_DONE, UIEVENTTYPE_BIO_TERM_DONE }

	public enum UIOptionType { UIOPTION_IS_PASSWORD, UIOPTION_BIOMETRIC, UIOPTION_LOG_USERNAME, UIOPTION_LOG_IS_PASSWORD, UIOPTION_FEEDBACK }

	public enum ContextType { CONTEXTTYPE_BOOL, CONTEXTTYPE_STRING, CONTEXTTYPE_FEEDBACK }

	public class CallbackEventArgs : EventArgs
	{
		public UIOptionType OptionType { get; set; }
		public ContextType DataType { get; set; }
		public bool Data_bool { get; set; }
		public string Data_string { get; set; }
		public int Data_sint32 { get; set; }
	}

	public delegate void UICallbackEventHandler(object sender, IntPtr ptrID, UIEventType EventType, CallbackEventArgs e);

	public class WEBProfile
	{
		public string Account { get; private set; }
		public string Password { get; private set; }
		public string FullAddr { get; private set; }

		public WEBProfile(string account, string password, string credentialID, string fullAddr, OTPSTATUSType otpStatus, string title)
		{
			Account = account; Password = password; FullAddr = fullAddr;
		}
	}

	public struct WLOStatus
	{
		public bool SensorConnected, CurrentUserEnrolled, IdentityEnrolled, AlwaysRememberPassword, DiscoverySuppressed, ShowGetStartWindow;
	}

	public partial class BioLayer
	{
		public static WLOStatus WLO;
		/// <summary>The user's password, which a logon check takes.</summary>
		public static string Password;
		/// <summary>The code the user's VIP credential shows; null: no credential.</summary>
		public static string VIPOTP;
		/// <summary>The web profiles the service holds, and the sites set to never, per top-level domain.</summary>
		public static readonly Dictionary<string, List<WEBProfile>> WebProfiles = new Dictionary<string, List<WEBProfile>>(StringComparer.OrdinalIgnoreCase);
		public static readonly HashSet<string> NeverSites = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		/// <summary>The logon the sensor is given to.</summary>
		public static IntPtr Focus;
		private static int s_lastLogon;
		private static readonly ConcurrentDictionary<IntPtr, BlockingCollection<string[]>> s_checks = new ConcurrentDictionary<IntPtr, BlockingCollection<string[]>>();

		public event UICallbackEventHandler UICallback;

		public bool GetSetting(ref WLOStatus status) { status = WLO; return true; }
		public bool SetSetting(WLOStatus status) { WLO = status; return true; }
		public bool IsWLOEnabled(string domain) { return APPControl.IsWLOEnabled != 0 && !NeverSites.Contains(domain); }
		public bool SetNeverSite(string domain) { lock (NeverSites) return NeverSites.Add(domain); }

		public bool GetWebProfileList(string domain, ref List<WEBProfile> profiles)
		{
			lock (WebProfiles)
			{
				List<WEBProfile> held;
				if (WebProfiles.TryGetValue(domain, out held))
					profiles.AddRange(held);
				return held != null;
			}
		}

		/// <summary>Keeps each profile, in place of the one held for its account.</summary>
		public bool SetWebProfileList(string domain, List<WEBProfile> profiles)
		{
			lock (WebProfiles)
			{
				List<WEBProfile> held;
				if (!WebProfiles.TryGetValue(domain, out held))
					WebProfiles[domain] = held = new List<WEBProfile>();
				foreach (WEBProfile profile in profiles)
				{
					held.RemoveAll(p => p.Account == profile.Account);
					held.Add(profile);
				}
				return true;
			}
		}

		/// <summary>
		/// Checks the user for a logon to the site: true, with the profile of the account chosen (the
		/// first when none is), once the user's password is given to VerifyPassword; false on Cancel.
		/// </summary>
		public bool WebLogon(string domain, ref WEBProfile profile)
		{
			IntPtr logon = new IntPtr(Interlocked.Increment(ref s_lastLogon));
			BlockingCollection<string[]> checks = s_checks[logon] = new BlockingCollection<string[]>();
			List<WEBProfile> profiles = new List<WEBProfile>();
			GetWebProfileList(domain, ref profiles);
			bool biometric = WLO.SensorConnected && WLO.CurrentUserEnrolled;
			Raise(logon, UIEventType.UIEVENTTYPE_BIO_INIT_STARTED, new CallbackEventArgs());
			Raise(logon, UIEventType.UIEVENTTYPE_BIOLAYER_STATUS, new CallbackEventArgs { OptionType = UIOptionType.UIOPTION_BIOMETRIC, DataType = ContextType.CONTEXTTYPE_BOOL, Data_bool = biometric });
			Raise(logon, UIEventType.UIEVENTTYPE_BIOLAYER_STATUS, new CallbackEventArgs { OptionType = UIOptionType.UIOPTION_IS_PASSWORD, DataType = ContextType.CONTEXTTYPE_BOOL, Data_bool = !biometric });
			foreach (WEBProfile held in profiles)
				Raise(logon, UIEventType.UIEVENTTYPE_BIOLAYER_STATUS, new CallbackEventArgs { OptionType = UIOptionType.UIOPTION_LOG_USERNAME, DataType = ContextType.CONTEXTTYPE_STRING, Data_string = held.Account });
			Raise(logon, UIEventType.UIEVENTTYPE_BIO_INIT_DONE, new CallbackEventArgs());
			try
			{
				for (string[] check; (check = checks.Take()) != null; )
				{
					profile = profiles.Find(p => check[0] == "" || p.Account == check[0]);
					if (profile != null && check[1] == Password)
						return true;
					Raise(logon, UIEventType.UIEVENTTYPE_BIOLAYER_STATUS, new CallbackEventArgs { OptionType = UIOptionType.UIOPTION_FEEDBACK, DataType = ContextType.CONTEXTTYPE_FEEDBACK, Data_sint32 = (int)UIFeedbackType.PasswordNoMatch });
				}
				profile = null;
				return false;
			}
			finally
			{
				s_checks.TryRemove(logon, out checks);
				Raise(logon, UIEventType.UIEVENTTYPE_BIO_TERM_DONE, new CallbackEventArgs());
			}
		}

		public bool VerifyPassword(IntPtr logon, string account, string password) { return Post(logon, new[] { account ?? "", password }); }

		public bool Cancel(IntPtr logon) { return Post(logon, null); }

		private static bool Post(IntPtr logon, string[] check)
		{
			BlockingCollection<string[]> checks;
			if (s_checks.TryGetValue(logon, out checks))
				checks.Add(check);
			return checks != null;
		}

		private void Raise(IntPtr logon, UIEventType type, CallbackEventArgs e)
		{
			UICallbackEventHandler handler = UICallback;
			if (handler != null)
				handler(this, logon, type, e);
		}

		public void AcquireFocus(IntPtr logon) { Focus = logon; }

		public void ReleaseFocus(IntPtr logon) { if (Focus == logon) Focus = IntPtr.Zero; }

		public bool GetVIPOTP(ref string otp, ref string sot)
		{
			if (VIPOTP == null)
				return false;
			otp = VIPOTP;
			sot = "";
			return true;
		}
	}
}
