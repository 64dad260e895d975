/*
 * Code-behind for a WPF window that only loads its layout from the paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IXRIRIO.Common;
using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.TrovisE71Functions
{
    /// <summary>
    /// Interaction logic for CDistrictHeatingManualLevelDialog.xaml
    /// </summary>
    public partial class CDistrictHeatingManualLevelDialog : Window
    {
        public CDistrictHeatingManualLevelDialog()
        {
            // Named elements from the markup are null until this call, so any constructor code
            // must come after it.
            InitializeComponent();
        }
    }
}
