using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// Runs the view function of a directory and holds the content it produced.
    /// </summary>
    public class CBaseViewContentPresenter
    {
        /// <summary>
        /// the database the view function gets
        /// </summary>
        private CTV4BaseDatabase m_database;

        /// <summary>
        /// the content of the last view function
        /// </summary>
        private FrameworkElement m_content;

        /// <summary>
        /// Sets the database that view functions get.
        /// </summary>
        public void setDatabase(CTV4BaseDatabase a_database)
        {
            m_database = a_database;
        }

        /// <summary>
        /// Runs a_view on a_target, with the database when it takes an argument. Without a
        /// function a directory shows what the main window shows of it: its name, its
        /// sub-directories and its parameters with their values.
        /// </summary>
        public void executeViewFunction(MethodInfo a_view, object a_target)
        {
            CTV4Directory l_directory = a_target as CTV4Directory;
            if (a_view == null && l_directory != null)
            {
                StackPanel l_panel = new StackPanel() { Margin = new Thickness(20) };
                l_panel.Children.Add(new TextBlock() { Text = l_directory.name, FontWeight = FontWeights.Bold, FontSize = 14 });
                foreach (CTV4Directory l_subDirectory in l_directory.directories)
                {
                    l_panel.Children.Add(new TextBlock() { Text = "> " + l_subDirectory.name });
                }
                foreach (CTV4Parameter l_parameter in l_directory.parameters)
                {
                    l_panel.Children.Add(new TextBlock() { Text = l_parameter.name + ": " + l_parameter.Value });
                }
                m_content = l_panel;
                return;
            }
            m_content = a_view == null ? null
                : a_view.Invoke(a_target, a_view.GetParameters().Length == 0 ? null : new object[] { m_database }) as FrameworkElement;
        }

        /// <summary>
        /// The content of the last view function, null when there is none.
        /// </summary>
        public FrameworkElement getContent()
        {
            return m_content;
        }
    }
}
