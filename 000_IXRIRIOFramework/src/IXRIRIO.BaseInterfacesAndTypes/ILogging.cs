namespace IXRIRIO.BaseInterfacesAndTypes
{
    /// <summary>
    /// Log sink a host can hand to a communication module.
    /// </summary>
    public interface ILogging
    {
    }
}
