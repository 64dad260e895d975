namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// Handler of a completed write.
    /// </summary>
    public delegate void WriteResultEventHandler(object a_sender, IWriteItemEventArg a_args);
}
