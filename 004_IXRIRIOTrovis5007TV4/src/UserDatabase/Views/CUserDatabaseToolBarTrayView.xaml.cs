/*
 * Code-behind for the toolbar tray control: loads its XAML and clears the search box on click.
 */
namespace IXRIRIO.Trovis5007_TV4.UserDatabase.Views
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class CUserDatabaseToolBarTrayView : UserControl
    {
        public CUserDatabaseToolBarTrayView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Setting Text to empty raises the box's TextChanged event, just as typing would.
        /// </summary>
        private void ToolBarSearchTextBox_Click(object sender, RoutedEventArgs e)
        {
            this.ToolBarSearchTextBox.Text = string.Empty;
        }
    }
}
