namespace IEWebSiteLogon
{
    /// <summary>
    /// Something polled on a regular beat.
    /// </summary>
    public interface ITickable
    {
        void Tick();
    }
}
