// Stand-in for BioLayerAdapter (the native biometric service), the calls that 012 makes: the
// lists the service keeps per FV type (the user's profile GUIDs, the locked items), given by the
// caller of the stand-in (a test or the example), and the items stored to the key store.
using System.Collections.Generic;

namespace BioLayerAdapter
{
	public enum FVType
	{
		GUID_FV,
		LOCKED_FILES_FV
	}

	public partial class BioLayer
	{
		/// <summary>The lists the service holds, per FV type.</summary>
		public static readonly Dictionary<FVType, List<string>> FV = new Dictionary<FVType, List<string>>();
		/// <summary>The items stored to the key store.</summary>
		public static readonly List<string> KeyStore = new List<string>();

		public bool GetFV(FVType type, ref List<string> lststrFV)
		{
			List<string> lststrHeld;
			if (!FV.TryGetValue(type, out lststrHeld))
				return false;
			lststrFV.AddRange(lststrHeld);
			return true;
		}

		public bool StoreToKS(List<string> lststrItems, int intOption)
		{
			KeyStore.AddRange(lststrItems);
			return true;
		}
	}
}
