namespace DltFramework
{
    /// <summary>What the run keeps across scene loads.</summary>
    public class RuntimeDataFrameComponent : FrameComponent<RuntimeDataFrameComponent>
    {
        public enum OperationModel
        {
            PracticeMode,
            AssessmentMode
        }

        public OperationModel operationModel;

        /// <summary>The lab platform's record of this run.</summary>
        public string recordId;
    }
}
