/*
 * Code-behind for the medium info view; it only loads the XAML, with data supplied through
 * DataContext.
 */
using System.Windows.Controls;
using System.Windows.Markup;

namespace IXRIRIO.Trovis5007_TV4.UserDatabase.Views 
{
    /// <summary>
    /// Interaction logic for CUserDatabaseMediumInfoView.xaml
    /// </summary>
    public partial class CUserDatabaseMediumInfoView : UserControl
    {
        public CUserDatabaseMediumInfoView()
        {
            InitializeComponent();
        }
    }
}
