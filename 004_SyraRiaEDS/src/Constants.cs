namespace SyraRia.EDS
{
    /// <summary>
    /// Result codes of the persistence layer: 1 for success, 0 for failure.
    /// </summary>
    internal static class Constants
    {
        public const int SUCCESS = 1;
        public const int FAILURE = 0;
    }
}
