namespace ProfileManagement
{
	/// <summary>
	/// CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320) of a profile file's bytes.
	/// </summary>
	public static class CRC32
	{
		public static uint GetCRC32(byte[] byData)
		{
			uint uiCRC = 0xFFFFFFFF;
			foreach (byte byValue in byData)
			{
				uiCRC ^= byValue;
				for (int i = 0; i < 8; i++)
				{
					uiCRC = ((uiCRC & 1) != 0) ? ((uiCRC >> 1) ^ 0xEDB88320) : (uiCRC >> 1);
				}
			}
			return ~uiCRC;
		}
	}
}
