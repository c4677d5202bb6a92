/*
 * The unused step definitions, with a discovery result that says why the list holds what it holds.
 */
using System.Collections.Generic;

namespace LivingDoc.Dtos.StepDefinitionReports
{
    public class UnusedStepDefinitionReport
    {
        public List<UnusedStepDefinition> UnusedStepDefinitions { get; set; }
        public StepDefinitionDiscoveryResult StepDefinitionDiscoveryResult { get; set; }
    }
}
