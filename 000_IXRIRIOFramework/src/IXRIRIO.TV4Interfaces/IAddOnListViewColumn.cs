namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// A parameter list column an add-on offers.
    /// </summary>
    public interface IAddOnListViewColumn
    {
    }
}
