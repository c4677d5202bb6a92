using System.Collections.Generic;

namespace LivingDoc.Dtos
{
    /// <summary>
    /// A node of the feature tree that holds subfolders and features.
    /// </summary>
    public interface IFolderNode
    {
        List<FeatureFolderNode> Folders { get; set; }
        List<FeatureDataNode> Features { get; set; }
    }
}
