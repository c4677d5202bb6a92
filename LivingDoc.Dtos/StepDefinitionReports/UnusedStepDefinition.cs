/*
 * A step definition that no step uses, flattened to plain values: Regex is the pattern text, and
 * Parameters are name and type pairs.
 */
using System.Collections.Generic;

namespace LivingDoc.Dtos.StepDefinitionReports
{
    public class UnusedStepDefinition
    {
        public string ClassName { get; set; }
        public string MethodName { get; set; }
        public string FullyQualifiedName { get; set; }
        public string Regex { get; set; }
        public string StepDefinitionAttributeName { get; set; }
        public List<string> StepDefinitionTypes { get; set; }
        public List<MethodParameterInfo> Parameters { get; set; }
    }
}
