namespace IXRIRIO.SbcSCSClient
{
    /// <summary>
    /// Raised when the server asks for a password while connecting.
    /// </summary>
    public delegate void RequestPasswordDelegate(object a_sender, CPasswordRequestEventArgs a_args);
}
