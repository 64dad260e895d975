using System.Reflection;
using System.Windows;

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
        /// Runs a_view on a_target, with the database when it takes an argument; no function gives
        /// no content.
        /// </summary>
        public void executeViewFunction(MethodInfo a_view, object a_target)
        {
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
