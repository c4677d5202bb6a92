using System.Collections.Generic;

namespace LivingDoc.CLI.Parser
{
    /// <summary>
    /// Finds feature files under FeaturesFolder and reads each file's text by path.
    /// </summary>
    public interface IFeatureFileDiscoverer
    {
        string[] GetFeatureFiles();
        string FeaturesFolder { get; }
        string GetContent(string featureFilePath);
    }

    /// <summary>
    /// Supplies feature files read from resources rather than from a folder.
    /// </summary>
    public interface IFeatureFileProvider
    {
        IEnumerable<FeatureFile> GetFeatureFileResources();
    }
}
