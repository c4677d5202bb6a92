/*
 * A parsed feature: its header, tags, title hash, background and scenarios; BackGround and
 * ScenarioDefinitions start empty rather than null.
 */
using System.Collections.Generic;

namespace LivingDoc.Dtos
{
    /// <summary>
    /// One parsed feature file.
    /// </summary>
    public class FeatureDataNode
    {
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string RepositoryPath { get; set; }
        public string Keyword { get; set; }
        public string Description { get; set; }
        public List<string> Tags { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// ParserRuleTests expect this hash to differ for features with the same title in different
        /// folders.
        /// </summary>
        public string TitleHash { get; set; }
        public BackgroundData BackGround { get; set; } = new BackgroundData();
        public List<ScenarioData> ScenarioDefinitions { get; set; } = new List<ScenarioData>();
    }
}
