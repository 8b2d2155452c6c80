// Stand-in for BioLayerAdapter, the managed adapter of the native biometric service (outside
// this tree): the settings and the vCard that 009 reads and writes. The service keeps them for
// the process; the caller of the stand-in (a test or the example) gives the settings.
// BioLayer is partial: other parts add their members in BioLayer.<part>.cs.
namespace BioLayerAdapter
{
	public struct TouchControlSetting
	{
		public int IsFusEnabled, IsQLEnabled, IsNavEnabled, IsTTLEnabled;
	}

	public struct APPControlSetting
	{
		public int IsLEDEnabled, IsWLOEnabled;
	}

	public struct vCard
	{
		public string Nickname, FullName, Location, Email, Website, PhoneMobile, SkypeID;

		public vCard(string nickname, string fullName, string location, string email, string website, string phoneMobile, string skypeID)
		{
			Nickname = nickname; FullName = fullName; Location = location; Email = email;
			Website = website; PhoneMobile = phoneMobile; SkypeID = skypeID;
		}
	}

	public partial class BioLayer
	{
		/// <summary>The settings the service holds.</summary>
		public static TouchControlSetting TouchControl;
		public static APPControlSetting APPControl;
		private static vCard s_vCard;

		public bool GetSetting(ref TouchControlSetting setting) { setting = TouchControl; return true; }
		public bool GetSetting(ref APPControlSetting setting) { setting = APPControl; return true; }
		public bool GetvCard(ref vCard card) { card = s_vCard; return true; }
		public bool SetvCard(vCard card) { s_vCard = card; return true; }
	}
}
