namespace IXRIRIO.CoreObjects
{
    /// <summary>
    /// A tree item that is a device parameter.
    /// </summary>
    public interface IBaseParameter : ITreeItem
    {
    }
}
