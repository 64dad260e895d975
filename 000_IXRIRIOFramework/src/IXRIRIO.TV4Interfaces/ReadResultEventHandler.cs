namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// Handler of a completed read.
    /// </summary>
    public delegate void ReadResultEventHandler(object a_sender, IReadItemEventArg a_args);
}
