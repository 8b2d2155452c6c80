// Stand-in for FingerPrintLibraryDotNetForm's CStatus, an outside assembly's status object that
// 012's CStatusRelayManager only holds; it calls no member of it.
namespace FingerPrintLibraryDotNetForm
{
	public class CStatus
	{
	}
}
