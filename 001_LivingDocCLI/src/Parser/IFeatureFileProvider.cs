using System.Collections.Generic;

namespace LivingDoc.CLI.Parser
{
    /// <summary>
    /// Supplies the feature files to parse, read from a folder or from a test assembly's resources.
    /// </summary>
    public interface IFeatureFileProvider
    {
        IEnumerable<FeatureFile> GetFeatureFileResources();
    }
}
