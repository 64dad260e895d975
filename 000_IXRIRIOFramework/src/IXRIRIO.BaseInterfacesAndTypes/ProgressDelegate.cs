namespace IXRIRIO.BaseInterfacesAndTypes
{
    /// <summary>
    /// Called while a read or write job runs; setting a_args.cancel stops the job.
    /// </summary>
    public delegate void ProgressDelegate(object a_sender, CProgressEventArgs a_args);
}
