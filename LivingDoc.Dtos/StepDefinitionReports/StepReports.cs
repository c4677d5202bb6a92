/*
 * Holds the step definition reports; its one member is the unused-definition report.
 */
namespace LivingDoc.Dtos.StepDefinitionReports
{
    public class StepReports
    {
        public UnusedStepDefinitionReport UnusedStepDefinitionReport { get; set; }
    }
}
