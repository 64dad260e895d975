using IXRIRIO.View4.AutoTestAddOnV2Lib.AutoTestAddOnV2Lib.TestBase.TestSteps;

namespace IXRIRIO.View4.AutoTestAddOnV2Lib.AutoTestAddOnV2Lib.TestCreation.TestSteps.CheckParameterStep
{
    /// <summary>
    /// Represents the execution state and data model for a check-parameter test step instance
    /// during automated test execution.
    /// </summary>
    /// <remarks>
    /// Inherits all standard execution model behavior from
    /// <see cref="CTestStepBaseExecutionModel"/>.
    /// </remarks>
    public class CTestStepCheckParameterExecutionModel : CTestStepBaseExecutionModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CTestStepCheckParameterExecutionModel"/> class,
        /// wiring the execution model to its owning test step and data model.
        /// </summary>
        /// <param name="a_TestStepBase">
        /// The test step that owns this execution model.
        /// </param>
        /// <param name="a_Model">
        /// The shared data model instance associated with this test step.
        /// </param>
        public CTestStepCheckParameterExecutionModel(CTestStepBase a_TestStepBase, CTestStepBaseModel a_Model)
            : base(a_TestStepBase, a_Model)
        {
        }
    }
}
