using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// Lists the remembered message box answers; the user can reset one so that its question is
    /// asked again.
    /// </summary>
    public class CAnsweredMessageBoxDlg : CSimpleDialog
    {
        /// <summary>
        /// the answers
        /// </summary>
        private ListBox m_ctrlAnswers = new ListBox() { DisplayMemberPath = "strDisplayText", Height = 200 };

        /// <summary>
        /// constructor
        /// </summary>
        public CAnsweredMessageBoxDlg() : base("strAnsweredMessagesTitle")
        {
            addRow("strAnsweredMessages", m_ctrlAnswers);
            Button l_reset = addRow(null, new Button() { Content = CGUIResourceManager.getText("strResetAnswer"), HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 6, 0, 0), MinWidth = 80 });
            l_reset.Click += (s, e) =>
            {
                CAnsweredMessageBoxEntry l_entry = m_ctrlAnswers.SelectedItem as CAnsweredMessageBoxEntry;
                if (l_entry != null)
                {
                    CMessageBox.resetSavedAnswer(l_entry.strDescText);
                    m_ctrlAnswers.Items.Remove(l_entry);
                }
            };
            addButtons(null, false);
        }

        /// <summary>
        /// Sets the answers to list.
        /// </summary>
        public void setAnsweredList(List<CAnsweredMessageBoxEntry> a_entries)
        {
            m_ctrlAnswers.Items.Clear();
            foreach (CAnsweredMessageBoxEntry l_entry in a_entries)
            {
                m_ctrlAnswers.Items.Add(l_entry);
            }
        }
    }
}
