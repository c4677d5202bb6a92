using System.Collections.Generic;

namespace LivingDoc.Dtos
{
    /// <summary>
    /// The root of one feature tree, titled by the project name.
    /// </summary>
    public class FeaturesNode : IFolderNode
    {
        public string Title { get; set; }
        public Versions Versions { get; set; }
        public string Prefix { get; set; }
        public string WorkItemUrlTemplate { get; set; }
        public List<FeatureFolderNode> Folders { get; set; } = new List<FeatureFolderNode>();
        public List<FeatureDataNode> Features { get; set; } = new List<FeatureDataNode>();
    }
}
