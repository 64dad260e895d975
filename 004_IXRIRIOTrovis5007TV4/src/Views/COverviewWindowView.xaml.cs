/*
 * Window whose grid columns are headed by translated strings, while its behaviour lives in a
 * COverviewWindowViewModel expected as DataContext. On load it ties the view model's OnClosing
 * event to Close and runs LoadedCommand; on closing it may cancel while a read is queued, then
 * runs ClosingCommand.
 */
using System.ComponentModel;
using System.Windows;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.CoreObjects;
using IXRIRIO.StandardTrovis5007_TV4;
using IXRIRIO.Trovis5007_TV4.ViewModels;

namespace IXRIRIO.Trovis5007_TV4.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media.Animation;
    using IXRIRIO.StandardTrovis5007_TV4;

	/// <summary>
    /// Interaction logic for COverviewWindowView.xaml
    /// </summary>
    public partial class COverviewWindowView : Window
    {
		public COverviewWindowView(IApplicationInfo a_applicationInfo)
        {
            // The header controls exist only after InitializeComponent, so the header texts below
            // must be set after this call.
            InitializeComponent();
			// Only this header falls back to an empty string when the lookup yields null; the
			// other headers get two leading spaces instead.
			this.m_ctrlNameGridViewColumnHeader0.Content = CMediaResources.languageStrings["strOverviewGridViewColumnHeader0"] ?? "";
			this.m_ctrlNameGridViewColumnHeader1.Content = "  " + CMediaResources.languageStrings["strOverviewGridViewColumnHeader1"];
			this.m_ctrlNameGridViewColumnHeader2.Content = "  " + CMediaResources.languageStrings["strOverviewGridViewColumnHeader2"];
			this.m_ctrlNameGridViewColumnHeader3.Content = "  " + CMediaResources.languageStrings["strOverviewGridViewColumnHeader3"];
			this.m_ctrlNameGridViewColumnHeader4.Content = "  " + CMediaResources.languageStrings["strOverviewGridViewColumnHeader4"];
			this.m_ctrlNameGridViewColumnHeader5.Content = "  " + CMediaResources.languageStrings["strOverviewGridViewColumnHeader5"];
			this.m_ctrlNameGridViewColumnHeader6.Content = "  " + CMediaResources.languageStrings["strOverviewGridViewColumnHeader6"];
			this.m_ctrlNameGridViewColumnHeader7.Content = "  " + CMediaResources.languageStrings["strOverviewGridViewColumnHeader7"];
			CStaticLanguage.rm.translateControl(this);
        }

		private void OverViewWindow_Closing(object a_sender, CancelEventArgs a_cancelEventArgs)
		{
			// DataContext must already be a COverviewWindowViewModel here, or this cast fails.
			COverviewWindowViewModel viewModel = (COverviewWindowViewModel)this.DataContext;

			if (viewModel.IsReadCommandInQueue)
			{
				// Closing is refused while a read command is still queued; the view model then
				// raises OnClosing with the reply, which closes the window again.
				a_cancelEventArgs.Cancel = true;
			}
			// Runs even when closing was just cancelled, so the view model sees every close
			// attempt.
			viewModel.ClosingCommand.Execute(null);
        }

		private void OverViewWindow_Loaded(object a_sender, RoutedEventArgs a_routedEventArgs)
		{
			COverviewWindowViewModel viewModel = (COverviewWindowViewModel)this.DataContext;
			// Subscribed before LoadedCommand runs, so an OnClosing raised during loading already
			// closes this window.
			viewModel.OnClosing += (sender, e) => this.Close();
			viewModel.LoadedCommand.Execute(this);
		}

    }
}
