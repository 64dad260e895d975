/*
 * Code-behind for a tank info user control; it only loads its XAML.
 */
namespace IXRIRIO.Trovis5007_TV4.UserDatabase.Views
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class CUserDatabaseTankInfoView : UserControl
    {
        public CUserDatabaseTankInfoView()
        {
            this.InitializeComponent();
        }
    }
}
