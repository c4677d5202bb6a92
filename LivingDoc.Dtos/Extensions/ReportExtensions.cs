using System.Linq;

namespace LivingDoc.Dtos.Extensions
{
    public static class ReportExtensions
    {
        /// <summary>
        /// True when any execution result or any of its step results has an output.
        /// </summary>
        public static bool HasOutputs(this Report report)
        {
            return report.ExecutionResults.Any(r =>
                r.Outputs?.Any() == true || r.StepResults?.Any(s => s.Outputs?.Any() == true) == true);
        }
    }
}
