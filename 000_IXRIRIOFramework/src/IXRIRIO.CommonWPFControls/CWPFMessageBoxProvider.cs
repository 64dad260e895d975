using IXRIRIO.TV4Interfaces;

namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// The message box provider of the program: module questions shown through CMessageBox.
    /// </summary>
    public class CWPFMessageBoxProvider : IMessageBoxProvider
    {
        /// <summary>
        /// IMessageBoxProvider: shows the text through CMessageBox.
        /// </summary>
        public ProviderMessageBoxResultEx Show(string a_strText, string a_strCaption, ProviderMessageBoxButtons a_buttons, ProviderMessageBoxIcon a_icon, ProviderMessageBoxDefaultButton a_defaultButton = ProviderMessageBoxDefaultButton.Button1)
        {
            return (ProviderMessageBoxResultEx)CMessageBox.Show(a_strText, null, a_strCaption, (MessageBoxButtons)a_buttons, (MessageBoxIcon)a_icon, (MessageBoxDefaultButton)a_defaultButton);
        }

        /// <summary>
        /// Reads the remembered answers again.
        /// </summary>
        public void loadAnswers()
        {
            CMessageBox.loadAnswers();
        }

        /// <summary>
        /// The description of a remembered answer in a language, null when the program's language
        /// file does not know it.
        /// </summary>
        public string getAnswerDescTranslation(string a_strDescText, string a_strLanguage)
        {
            return CGUIResourceManager.resourceManager.translateText(a_strDescText, a_strLanguage);
        }
    }
}
