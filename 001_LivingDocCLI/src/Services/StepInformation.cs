/*
 * Holds one step occurrence with its feature, scenario and tags, ready to be matched against
 * bindings.
 */
using System.Collections.Generic;

namespace LivingDoc.CLI.Services
{
    public class StepInformation
    {
        public string StepKeyword { set; get; }
        public string StepText { set; get; }
        public List<string> Tags { set; get; }
        public string FeatureTitle { set; get; }
        public string ScenarioTitle { set; get; }

        public StepInformation()
        {
            // Tags starts empty rather than null.
            Tags = new List<string>();
        }
    }
}
