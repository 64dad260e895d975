namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// Shows a message box for a module.
    /// </summary>
    public interface IMessageBoxProvider
    {
        /// <summary>
        /// Shows the text and returns the user's answer.
        /// </summary>
        ProviderMessageBoxResultEx Show(string a_strText, string a_strCaption, ProviderMessageBoxButtons a_buttons, ProviderMessageBoxIcon a_icon, ProviderMessageBoxDefaultButton a_defaultButton = ProviderMessageBoxDefaultButton.Button1);
    }
}
