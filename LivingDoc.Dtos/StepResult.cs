/*
 * One step's status and outputs; Outputs is null once the outputs are dropped.
 */
using System.Collections.Generic;

namespace LivingDoc.Dtos
{
    public class StepResult
    {
        public string Status { get; set; }
        public List<string> Outputs { get; set; }
    }
}
