// Stand-in for TSLogAdapter, the suite's outside logging adapter: TSLogNet hands each trace
// line, its parts joined, on to the NLog logger of the name it is given.
namespace TSLogAdapter
{
	public class TSLogNet
	{
		private readonly NLog.Logger m_objLogger;

		public TSLogNet(string strLogName) { m_objLogger = NLog.LogManager.GetLogger(strLogName); }

		public void Trace(params string[] lststrParts) { m_objLogger.Trace(string.Concat(lststrParts)); }
	}
}
