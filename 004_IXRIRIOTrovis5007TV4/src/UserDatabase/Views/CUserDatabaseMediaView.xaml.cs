/*
 * Code-behind for the media view; it only loads the XAML, and all data comes through DataContext.
 */
using System.Windows.Controls;
using System.Windows.Markup;

namespace IXRIRIO.Trovis5007_TV4.UserDatabase.Views 
{
    /// <summary>
    /// Interaction logic for CUserDatabaseMediaView.xaml
    /// </summary>
    public partial class CUserDatabaseMediaView : UserControl
    {
        public CUserDatabaseMediaView()
        {
            InitializeComponent();
        }
    }
}
