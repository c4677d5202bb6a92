using System.Collections.Generic;

namespace LivingDoc.Dtos
{
    /// <summary>
    /// The outcome of one scenario run, as a test-execution JSON file holds it.
    /// </summary>
    public class ExecutionResult
    {
        public string FeatureFolderPath { get; set; }
        public string FeatureTitle { get; set; }
        public string ScenarioTitle { get; set; }
        public string Status { get; set; }
        public List<string> Outputs { get; set; }
        public List<StepResult> StepResults { get; set; }
    }
}
