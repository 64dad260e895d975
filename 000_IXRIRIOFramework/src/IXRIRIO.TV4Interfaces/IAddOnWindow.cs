namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// A window an add-on offers; the main window lists it by title and shows it.
    /// </summary>
    public interface IAddOnWindow
    {
        string Title { get; }

        void Show();
    }
}
