using System;
using System.Globalization;
using IXRIRIO.CoreObjects;
using IXRIRIO.TrovisView4Logic;

namespace IXRIRIO.View4.AutoTestAddOnV2Lib.AutoTestAddOnV2Lib.TestBase.TestSteps
{
    /// <summary>
    /// Execution of a test step: compares the checked parameter's current value in the database
    /// with the value it should have.
    /// </summary>
    public class CTestStepBaseExecutionModel
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CTestStepBaseExecutionModel(CTestStepBase a_TestStepBase, CTestStepBaseModel a_Model)
        {
            testStep = a_TestStepBase;
            model = a_Model;
        }

        /// <summary>
        /// Raised after each execution.
        /// </summary>
        public event EventHandler executedEvent;

        /// <summary>
        /// The step executed.
        /// </summary>
        public CTestStepBase testStep { get; private set; }

        /// <summary>
        /// The step's data.
        /// </summary>
        public CTestStepBaseModel model { get; private set; }

        /// <summary>
        /// The value found at the last execution; null for a parameter the database lacks.
        /// </summary>
        public string actualValue { get; private set; }

        /// <summary>
        /// Result of the last execution; null before the first.
        /// </summary>
        public bool? passed { get; private set; }

        /// <summary>
        /// Reads the parameter from the database and compares it with the expected value, as
        /// numbers when both are numbers.
        /// </summary>
        public bool execute(IBaseDatabase a_database)
        {
            CTV4Parameter l_parameter = ((CTV4BaseDatabase)a_database).getParameter(model.parameterId);
            actualValue = l_parameter == null ? null : l_parameter.Value;
            double l_dActual, l_dExpected;
            if (double.TryParse(actualValue, NumberStyles.Float, CultureInfo.InvariantCulture, out l_dActual)
                && double.TryParse(model.expectedValue, NumberStyles.Float, CultureInfo.InvariantCulture, out l_dExpected))
            {
                passed = l_dActual == l_dExpected;
            }
            else
            {
                passed = actualValue != null && actualValue == model.expectedValue;
            }
            if (executedEvent != null)
            {
                executedEvent(this, EventArgs.Empty);
            }
            return passed.Value;
        }
    }
}
