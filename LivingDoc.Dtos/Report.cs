using System;
using System.Collections.Generic;
using LivingDoc.Dtos.StepDefinitionReports;

namespace LivingDoc.Dtos
{
    /// <summary>
    /// The whole living documentation: the parsed feature trees, the merged execution results and
    /// the step definition reports. Nodes stays null when a read file has none.
    /// </summary>
    public class Report
    {
        public List<FeaturesNode> Nodes { get; set; }
        public List<ExecutionResult> ExecutionResults { get; set; } = new List<ExecutionResult>();
        public StepReports StepReports { get; set; }
        public DateTime ExecutionTime { get; set; }
        public DateTime GenerationTime { get; set; }
        public string PluginUserSpecFlowId { get; set; }
        public string CLIUserSpecFlowId { get; set; }
    }
}
