/*
 * Code-behind for a dialog window that only loads its XAML-defined layout through
 * InitializeComponent in the constructor, with no further logic or state.
 */
using System.Windows;

namespace IXRIRIO.Trovis5007_TV4.Views
{
	using IXRIRIO.StandardTrovis5007_TV4;
	using IXRIRIO.StandardTrovis5007_TV4.Alerts;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;

	/// <summary>
	/// Interaction logic for CFillingLevelEvaluationDialogView.xaml
	/// </summary>
	public partial class CFillingLevelEvaluationDialogView : Window
	{
		public CFillingLevelEvaluationDialogView()
		{
			this.InitializeComponent();
		}
	}
}
