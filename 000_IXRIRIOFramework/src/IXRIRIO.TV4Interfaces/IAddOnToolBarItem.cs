namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// A toolbar item an add-on offers.
    /// </summary>
    public interface IAddOnToolBarItem
    {
    }
}
