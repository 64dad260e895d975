using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using IXRIRIO.CoreObjects;
using IXRIRIO.TrovisView4Logic;
using IXRIRIO.TV4Interfaces;
using IXRIRIO.View4.AutoTestAddOnV2Lib.AutoTestAddOnV2Lib.TestBase.TestSteps;
using IXRIRIO.View4.AutoTestAddOnV2Lib.AutoTestAddOnV2Lib.TestCreation.TestSteps.CheckParameterStep;

namespace IXRIRIO.View4.AutoTestAddOnV2Lib
{
    /// <summary>
    /// The automatic test window: check-parameter steps (a parameter and the value it should
    /// have), run against the program's current database.
    /// </summary>
    public partial class AutoTestAddOnV2Window : Window, IAddOnWindow
    {
        /// <summary>
        /// the program's current database
        /// </summary>
        private IBaseDatabase m_database;

        /// <summary>
        /// the settings handed on by the add-on
        /// </summary>
        private Dictionary<string, string> m_otherSettings;

        /// <summary>
        /// the steps' executions, in test order
        /// </summary>
        private List<CTestStepBaseExecutionModel> m_executions = new List<CTestStepBaseExecutionModel>();

        /// <summary>
        /// the steps as shown
        /// </summary>
        private ObservableCollection<CTestStepBasePreviewViewModel> m_previews = new ObservableCollection<CTestStepBasePreviewViewModel>();

        /// <summary>
        /// constructor
        /// </summary>
        public AutoTestAddOnV2Window()
        {
            InitializeComponent();
            m_ctrlStepsListView.ItemsSource = m_previews;
        }

        /// <summary>
        /// Keeps the database the test runs against and offers its parameters.
        /// </summary>
        public void setDatabase(IBaseDatabase a_database)
        {
            m_database = a_database;
            fillParameters();
        }

        /// <summary>
        /// Keeps the add-on's settings.
        /// </summary>
        public void SetOtherSetting(Dictionary<string, string> a_settings)
        {
            m_otherSettings = a_settings;
        }

        /// <summary>
        /// Start-up once every add-on has started: offers the parameters of the database then in
        /// use. Nobody waits for the task, so errors are shown here.
        /// </summary>
        public async Task HandleStartAddOnsCompleted(object a_arg)
        {
            try
            {
                await Dispatcher.InvokeAsync(fillParameters);
            }
            catch (Exception l_exception)
            {
                MessageBox.Show(l_exception.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// fillParameters
        /// </summary>
        private void fillParameters()
        {
            CTV4BaseDatabase l_database = m_database as CTV4BaseDatabase;
            m_ctrlParameterComboBox.ItemsSource = l_database == null ? null : l_database.parameters;
        }

        /// <summary>
        /// Adds a check of the chosen parameter against the value typed.
        /// </summary>
        private void addStep_Click(object a_sender, RoutedEventArgs a_args)
        {
            CTV4Parameter l_parameter = m_ctrlParameterComboBox.SelectedItem as CTV4Parameter;
            if (l_parameter == null)
            {
                return;
            }
            CTestStepBaseModel l_model = new CTestStepBaseModel(l_parameter.id, m_ctrlExpectedValueTextBox.Text);
            CTestStepBase l_step = new CTestStepBase(l_model);
            CTestStepCheckParameterExecutionModel l_execution = new CTestStepCheckParameterExecutionModel(l_step, l_model);
            m_executions.Add(l_execution);
            m_previews.Add(new CTestStepCheckParameterPreviewViewModel(l_step, l_execution));
        }

        /// <summary>
        /// Executes every step against the current database.
        /// </summary>
        private void run_Click(object a_sender, RoutedEventArgs a_args)
        {
            foreach (CTestStepBaseExecutionModel l_execution in m_executions)
            {
                l_execution.execute(m_database);
            }
        }

        /// <summary>
        /// The window is only hidden, so the main window can show it again.
        /// </summary>
        private void window_Closing(object a_sender, CancelEventArgs a_args)
        {
            a_args.Cancel = true;
            Hide();
        }
    }
}
