/*
 * A subfolder of the feature tree: folders nest inside folders, and both lists start empty, so
 * code walking the tree needs no null checks.
 */
using System.Collections.Generic;

namespace LivingDoc.Dtos
{
    public class FeatureFolderNode : IFolderNode
    {
        public string Title { get; set; }
        public List<FeatureFolderNode> Folders { get; set; } = new List<FeatureFolderNode>();
        public List<FeatureDataNode> Features { get; set; } = new List<FeatureDataNode>();
    }
}
