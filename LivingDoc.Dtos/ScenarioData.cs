using System.Collections.Generic;

namespace LivingDoc.Dtos
{
    /// <summary>
    /// A scenario or scenario outline; Examples is null for a plain scenario.
    /// </summary>
    public class ScenarioData
    {
        public string Keyword { get; set; }
        public string Description { get; set; }
        public string Title { get; set; }
        public string TitleHash { get; set; }
        public List<string> Tags { get; set; }
        public List<StepData> Steps { get; set; }
        public List<ExampleData> Examples { get; set; }
    }
}
