using IXRIRIO.View4.AutoTestAddOnV2Lib.AutoTestAddOnV2Lib.TestBase.TestSteps;

namespace IXRIRIO.View4.AutoTestAddOnV2Lib.AutoTestAddOnV2Lib.TestCreation.TestSteps.CheckParameterStep
{
    /// <summary>
    /// Represents the preview-phase view model for a check-parameter test step.
    /// </summary>
    /// <remarks>
    /// Inherits all standard preview-model behavior from <see cref="CTestStepBasePreviewViewModel"/>.
    /// </remarks>
    public class CTestStepCheckParameterPreviewViewModel : CTestStepBasePreviewViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CTestStepCheckParameterPreviewViewModel"/>
        /// class, wiring the preview model to its owning test step and execution model.
        /// </summary>
        /// <param name="a_TestStepBase">
        /// The test step that owns this preview model.
        /// </param>
        /// <param name="a_ExecutionModel">
        /// The execution model associated with the current test step.
        /// </param>
        public CTestStepCheckParameterPreviewViewModel(CTestStepBase a_TestStepBase, CTestStepBaseExecutionModel a_ExecutionModel)
            : base(a_TestStepBase, a_ExecutionModel)
        {
        }
    }
}
