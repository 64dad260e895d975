namespace IXRIRIO.View4.AutoTestAddOnV2Lib.AutoTestAddOnV2Lib.TestBase.TestSteps
{
    /// <summary>
    /// A step of an automated test, owning its data model.
    /// </summary>
    public class CTestStepBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CTestStepBase(CTestStepBaseModel a_model)
        {
            model = a_model;
        }

        /// <summary>
        /// The step's data.
        /// </summary>
        public CTestStepBaseModel model { get; private set; }
    }
}
