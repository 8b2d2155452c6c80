// Stand-in for BioLayerAdapter (the native biometric service): the type 010 hands it, how the
// service shows the authentication of a website log on (in the main window or in a dialog).
namespace BioLayerAdapter
{
	public enum AuthenticationDisplayType
	{
		AuthenticationDisplay_MAIN,
		AuthenticationDisplay_DLG
	}
}
