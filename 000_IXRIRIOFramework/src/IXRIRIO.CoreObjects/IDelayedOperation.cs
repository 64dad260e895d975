namespace IXRIRIO.CoreObjects
{
    /// <summary>
    /// Work an action may leave for the program to run after it.
    /// </summary>
    public interface IDelayedOperation
    {
    }
}
