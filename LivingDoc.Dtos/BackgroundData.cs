using System.Collections.Generic;

namespace LivingDoc.Dtos
{
    /// <summary>
    /// A feature's background; it stays empty when the feature has none.
    /// </summary>
    public class BackgroundData
    {
        public string Keyword { get; set; }
        public string Description { get; set; }
        public List<StepData> Steps { get; set; } = new List<StepData>();
    }
}
