namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// A menu item an add-on offers.
    /// </summary>
    public interface IAddOnMenuItem
    {
    }
}
