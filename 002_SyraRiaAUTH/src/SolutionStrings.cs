/*
 * Holds user-interface text as public static fields that start with English defaults. SetStrings
 * overwrites a subset with text returned by Mui.GetString for fixed numeric IDs. The three SWL2
 * strings and the Duplicate string are never reassigned, so they always stay in English.
 * GetUILanguage maps a registry language ID to a culture name, independently of SetStrings.
 */
using SyraRia;
using Microsoft.Win32;

namespace SyraRia.AUTH
{
    public class SolutionStrings 
    {

		/// <summary>
		/// Call this before any screen reads the fields, otherwise the English defaults are shown.
		/// Assignments run in order, and an exception is swallowed. If one lookup throws, the
		/// fields before it keep localized text and the fields after it keep their defaults.
		/// </summary>
		public static void SetStrings()
		{
			try 
			{		
				m_TSAUTH_RUC2_lblReading = SyraRia.TBAUtilities.Mui.GetString(553);
				m_TSAUTH_TG2_lblTryAgain = SyraRia.TBAUtilities.Mui.GetString(554);
				m_TSAUTH_TG2_lblTrySwipeSlow = SyraRia.TBAUtilities.Mui.GetString(555);
				// Both Guide Me labels, here and in the V2 group, use the same ID 231, so they
				// always match.
				m_TSAUTH_TG2_lblGuideMe = SyraRia.TBAUtilities.Mui.GetString(231);
				m_TSAUTH_CAWinLog_OAEUpdate_SNC = SyraRia.TBAUtilities.Mui.GetString(219);
				m_TSAUTH_CAWinLog_OAEUpdate_STF = SyraRia.TBAUtilities.Mui.GetString(415);
				m_TSAUTH_CAWinLog_OAEUpdate_STSH = SyraRia.TBAUtilities.Mui.GetString(416);
				m_TSAUTH_CAWinLog_OAEUpdate_STSL = SyraRia.TBAUtilities.Mui.GetString(417);
				m_TSAUTH_CAWinLog_OAEUpdate_STSF = SyraRia.TBAUtilities.Mui.GetString(403);
				m_TSAUTH_CAWinLog_OAEUpdate_SD = SyraRia.TBAUtilities.Mui.GetString(374);
				m_TSAUTH_CAWinLog_OAEUpdate_SFR = SyraRia.TBAUtilities.Mui.GetString(204);
				m_TSAUTH_CAWinLog_OAEUpdate_SFL = SyraRia.TBAUtilities.Mui.GetString(203);
				m_TSAUTH_CAWinLog_OAEUpdate_NEU = SyraRia.TBAUtilities.Mui.GetString(216);
				m_TSAUTH_CAWinLog_OAEUpdate_MNotOnD = SyraRia.TBAUtilities.Mui.GetString(556);

				m_TSAUTH_V2_lblVerifyIdentity = SyraRia.TBAUtilities.Mui.GetString(190);
				m_TSAUTH_V2_lblEnterPassword = SyraRia.TBAUtilities.Mui.GetString(557);
				m_TSAUTH_V2_lblEmptyPassword = SyraRia.TBAUtilities.Mui.GetString(558);
				m_TSAUTH_V2_lblGuideMe = SyraRia.TBAUtilities.Mui.GetString(231);
				m_TSAUTH_V2_lblPassword = SyraRia.TBAUtilities.Mui.GetString(305);
				m_TSAUTH_V2_lblCorrectPassword = SyraRia.TBAUtilities.Mui.GetString(313);
				m_TSAUTH_V2_lblLockedAccount = SyraRia.TBAUtilities.Mui.GetString(517);
				
				m_TSAUTH_V2_btnOK = SyraRia.TBAUtilities.Mui.GetString(301);
				m_TSAUTH_V2_btnCancel = SyraRia.TBAUtilities.Mui.GetString(158);
			}
			catch (System.Exception )
			{
			}
		}        

		/// <summary>
		/// Turns LanguageID under HKLM\Software\SyraRia into a culture name. 1031 gives "de-DE"
		/// and 1034 gives "es-ES". Any other value gives "en-US", and so does a missing value,
		/// which reads as 1033.
		/// </summary>
		public static string GetUILanguage()
		{
			// This value is returned if the registry read fails, so callers can get an empty
			// string as well as one of the three culture names.
			string strLanguage = "";
			try
			{
				// A missing Software\SyraRia key makes OpenSubKey return null and the chained call
				// throw. A value stored as a type other than int makes the cast throw. Either way
				// the catch leaves strLanguage empty.
				int nLanguageID = (int)Registry.LocalMachine.OpenSubKey("Software").OpenSubKey("SyraRia").GetValue("LanguageID", 1033);
				switch (nLanguageID)
				{
					case 1031:
						strLanguage = "de-DE";
						break;
					case 1034:
						strLanguage = "es-ES";
						break;
					default:
						strLanguage = "en-US";
						break;
				}
			}
			catch (System.Exception )
			{
			}
			return strLanguage;
		}

		/// <summary>
		/// Default text that SetStrings replaces with Mui.GetString(553) once it runs.
		/// </summary>
		public static string m_TSAUTH_RUC2_lblReading = "Good swipe, verifying user's identity...";
		/// <summary>
		/// Not assigned in SetStrings, so this text is shown exactly as written here.
		/// </summary>
		public static string m_TSAUTH_SWL2_lblHeadMessage = "Swipe fingerprint reader now to lon on to  this site ";
		public static string m_TSAUTH_SWL2_lblGuideMe = "Guide Me";
		public static string m_TSAUTH_SWL2_chkLogonAutomatically = "Log me on automatically next time.";
		public static string m_TSAUTH_TG2_lblTryAgain = "Please Try Again";
		public static string m_TSAUTH_TG2_lblTrySwipeSlow = "Try swiping with a slower swipe speed.";
		public static string m_TSAUTH_TG2_lblGuideMe = "Guide Me";
		public static string m_TSAUTH_CAWinLog_OAEUpdate_SNC = "Fingerprint sensor not found.";
		public static string m_TSAUTH_CAWinLog_OAEUpdate_STF = "Finger swipe was too fast. Try swiping with a speed of about 1 second.";
		public static string m_TSAUTH_CAWinLog_OAEUpdate_STSH = "Swipe was too short. Please swipe again.";
		public static string m_TSAUTH_CAWinLog_OAEUpdate_STSL = "Finger swipe was too slow. Try swiping with a speed of about 1 second.";
		public static string m_TSAUTH_CAWinLog_OAEUpdate_STSF = "Finger swipe is too soft. Please swipe again.";
		public static string m_TSAUTH_CAWinLog_OAEUpdate_SD = "Sensor seems to be dirty. Please clean it";
		public static string m_TSAUTH_CAWinLog_OAEUpdate_SFR = "Finger swipe was too far right. Move your finger to the left, ensuring that it is aligned with the center of the reader.";
		public static string m_TSAUTH_CAWinLog_OAEUpdate_SFL = "Finger swipe was too far left. Move your finger to the right, ensuring that it is aligned with the center of the reader.";
		public static string m_TSAUTH_CAWinLog_OAEUpdate_NEU = "Fingerprint is not enrolled.";
		public static string m_TSAUTH_CAWinLog_OAEUpdate_MNotOnD = "The Machine must be on domain to log in";
		/// <summary>
		/// Not assigned in SetStrings, so this text stays in English in every language.
		/// </summary>
		public static string m_TSAUTH_CAWinLog_OAEUpdate_Duplicate = "Finger already enrolled";
		public static string m_TSAUTH_V2_lblVerifyIdentity = "Enter your new windows password";
		public static string m_TSAUTH_V2_lblEnterPassword = "Enter your password.";
		public static string m_TSAUTH_V2_lblGuideMe = "Guide Me";
		public static string m_TSAUTH_V2_lblPassword = "password";
		public static string m_TSAUTH_V2_lblCorrectPassword = "Please enter correct password";
		public static string m_TSAUTH_V2_lblLockedAccount = "Your account is locked out. Please contact your network administrator";
		public static string m_TSAUTH_V2_lblEmptyPassword = "Password field is empty";
		public static string m_TSAUTH_V2_btnOK = "OK";
		public static string m_TSAUTH_V2_btnCancel = "Cancel";
     }
}
