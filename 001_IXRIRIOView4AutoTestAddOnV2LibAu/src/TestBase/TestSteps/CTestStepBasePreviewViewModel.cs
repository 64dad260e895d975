using System;
using System.ComponentModel;

namespace IXRIRIO.View4.AutoTestAddOnV2Lib.AutoTestAddOnV2Lib.TestBase.TestSteps
{
    /// <summary>
    /// What the test window shows of a step: the parameter, the expected and the actual value and
    /// the result, updated after each execution.
    /// </summary>
    public class CTestStepBasePreviewViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// the execution shown
        /// </summary>
        private CTestStepBaseExecutionModel m_executionModel;

        /// <summary>
        /// constructor
        /// </summary>
        public CTestStepBasePreviewViewModel(CTestStepBase a_TestStepBase, CTestStepBaseExecutionModel a_ExecutionModel)
        {
            m_executionModel = a_ExecutionModel;
            m_executionModel.executedEvent += new EventHandler(executionModel_executedEvent);
        }

        /// <summary>
        /// PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public string parameterId => m_executionModel.model.parameterId;

        public string expectedValue => m_executionModel.model.expectedValue;

        public string actualValue => m_executionModel.actualValue;

        public string result => m_executionModel.passed == null ? "" : m_executionModel.passed.Value ? "passed" : "failed";

        /// <summary>
        /// Tells the view that every value may have changed.
        /// </summary>
        private void executionModel_executedEvent(object a_sender, EventArgs a_args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
            }
        }
    }
}
