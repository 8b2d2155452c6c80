using System;
using System.Collections;

namespace ProfileManagement
{
	/// <summary>
	/// Runtime of the program that wrote a profile file.
	/// </summary>
	public enum CSSRuntimeTypeVersion2
	{
		CSS_RuntimeType_32Bit = 32,
		CSS_RuntimeType_64Bit = 64
	}

	/// <summary>
	/// Biometric SDK that a profile file was written with.
	/// </summary>
	public enum CSSBioSDKIDVersion2
	{
		BioSDKID_BioAPIV1_0 = 1
	}

	/// <summary>
	/// Custom data buffer of a version-2 quick-launch user.
	/// </summary>
	[Serializable]
	public class CustomDataVersion2
	{
	}

	/// <summary>
	/// Version-2 quick-launch icon, as read from a version-2 backup.
	/// </summary>
	[Serializable]
	public class QLIconVersion2
	{
		public eQLIconTypeVersion2 QLIconType { get; set; }
		public string QLIconUri { get; set; }
		public string QLIconTip { get; set; }
		public string QLIconLaunchPath { get; set; }
		public bool QLIconIsNeedSSO { get; set; }
	}

	/// <summary>
	/// Version-2 EDS user: the settings read from a version-2 backup.
	/// </summary>
	[Serializable]
	public class EDSUserVersion2
	{
		public uint MajorVersion { get; set; }
		public uint MinorVersion { get; set; }
		public string SID { get; set; }
		public string Name { get; set; }
		public string Domain { get; set; }
		public string Password { get; set; }
		public bool EnableAutoLogon { get; set; }
		public bool EnableFUS { get; set; }
		public bool EnableQL { get; set; }
		public bool IsEnableIEToolBar { get; set; }
		public int WinLogOnStatus { get; set; }
		public string TileImagePath { get; set; }
		public int TouchControlsIndex { get; set; }
		public int PremiumTrialNtfWinStatus { get; set; }
		public int iStartupFlag { get; set; }
		public int TouchToLaunchStatus { get; set; }
		public int ShowStartWindowAgainStatus { get; set; }
		public int RunFromTTLStatus { get; set; }
		public string Theme { get; set; }
		public string SavedScreenSaver { get; set; }
		public Guid UserGuid { get; set; }
		public int QuickLaunchAddsIndex { get; set; }
		public uint WBFTempFingerCount { get; set; }
		public int UpgradeFromOldFMA { get; set; }
		public double LEDPosX { get; set; }
		public double LEDPosY { get; set; }
		public bool LEDEnabled { get; set; }
		public bool LEDDefaultEnabled { get; set; }
		public string LEDColor { get; set; }
	}

	/// <summary>
	/// Version-2 website logon profile.
	/// </summary>
	[Serializable]
	public class WDSProfileVersion2
	{
		public string UserID { get; set; }
		public string Password { get; set; }
		public int IsLogInWithFP { get; set; }
		public string FormId { get; set; }
		public string FullAddress { get; set; }
	}

	/// <summary>
	/// Version-2 website, with its profiles.
	/// </summary>
	[Serializable]
	public class WDSWebsiteVersion2
	{
		private ArrayList m_lstProfiles = new ArrayList();
		public string Name { get; set; }
		public string QLAccountName { get; set; }

		public int AddProfile(WDSProfileVersion2 objProfile)
		{
			m_lstProfiles.Add(objProfile);
			return 1;
		}

		public int GetAllProfiles(out ArrayList lstProfiles_out)
		{
			lstProfiles_out = new ArrayList(m_lstProfiles);
			return (m_lstProfiles.Count > 0) ? 1 : 0;
		}
	}

	/// <summary>
	/// Version-2 website logon user, with its websites.
	/// </summary>
	[Serializable]
	public class WDSUserVersion2
	{
		private ArrayList m_lstWebsites = new ArrayList();
		public uint MajorVersion { get; set; }
		public uint MinorVersion { get; set; }
		public string SID { get; set; }
		public string Name { get; set; }
		public string Domain { get; set; }
		public int IsWebLogOnActive { get; set; }
		public bool IsExportedToTrueAPI { get; set; }

		public int AddWebsite(WDSWebsiteVersion2 objWebsite)
		{
			m_lstWebsites.Add(objWebsite);
			return 1;
		}

		public int GetAllWebsites(out ArrayList lstWebsites_out)
		{
			lstWebsites_out = new ArrayList(m_lstWebsites);
			return (m_lstWebsites.Count > 0) ? 1 : 0;
		}
	}
}
