/*
 * Finds feature files on disk by listing every *.feature file below a root folder and its
 * subfolders, and reads a chosen file's full text on request.
 */
using System.IO;

namespace LivingDoc.CLI.Parser
{
    public class FeatureFileDiscoverer : IFeatureFileDiscoverer
    {
        public string FeaturesFolder { get; }

        public FeatureFileDiscoverer(string featuresFolder)
        {
            FeaturesFolder = featuresFolder;
        }

        public string[] GetFeatureFiles()
        {
            // The returned paths start with FeaturesFolder, which lets callers compute paths
            // relative to it.
            return Directory.GetFiles(FeaturesFolder, "*.feature", SearchOption.AllDirectories);
        }

        public string GetContent(string featureFilePath)
        {
            return File.ReadAllText(featureFilePath);
        }
    }
}
