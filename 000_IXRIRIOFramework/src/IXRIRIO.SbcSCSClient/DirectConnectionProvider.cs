namespace IXRIRIO.SbcSCSClient
{
    /// <summary>
    /// Message serializer of a direct (in-process) connection.
    /// </summary>
    public enum DirectConnectionProvider
    {
        Newtonsoft
    }
}
