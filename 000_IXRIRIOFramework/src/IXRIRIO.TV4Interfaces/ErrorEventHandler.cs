namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// Handler of a failed read or write.
    /// </summary>
    public delegate void ErrorEventHandler(object a_sender, IErrorEventArg a_args);
}
