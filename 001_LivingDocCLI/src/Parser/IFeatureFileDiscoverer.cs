/*
 * Contract for listing feature file paths, exposing their folder, and reading each file's content.
 */
namespace LivingDoc.CLI.Parser
{
    public interface IFeatureFileDiscoverer
    {
        string[] GetFeatureFiles();
        string FeaturesFolder { get; }
        string GetContent(string featureFilePath);
    }
}
