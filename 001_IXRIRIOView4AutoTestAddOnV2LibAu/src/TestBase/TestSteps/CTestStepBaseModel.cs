namespace IXRIRIO.View4.AutoTestAddOnV2Lib.AutoTestAddOnV2Lib.TestBase.TestSteps
{
    /// <summary>
    /// Data of a test step: the parameter it checks and the value that parameter should have.
    /// </summary>
    public class CTestStepBaseModel
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CTestStepBaseModel(string a_strParameterId, string a_strExpectedValue)
        {
            parameterId = a_strParameterId;
            expectedValue = a_strExpectedValue;
        }

        /// <summary>
        /// Id of the checked parameter in the database.
        /// </summary>
        public string parameterId { get; private set; }

        /// <summary>
        /// The value the parameter should have.
        /// </summary>
        public string expectedValue { get; private set; }
    }
}
