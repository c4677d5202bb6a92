/*
 * Reads feature files embedded as manifest resources in a test assembly. A resource naming
 * convention, chosen from the assembly's SpecFlow reference, recovers each file's name and folders
 * from the resource name. Contents come from resource streams; file and repository paths are not
 * available, so they stay null and the parser hashes folders plus file name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LivingDoc.CLI.Services;

namespace LivingDoc.CLI.Parser
{
    public class TestAssemblyFeatureFileProvider : IFeatureFileProvider
    {
        private readonly Assembly assembly;
        private readonly FeatureResourceNamingConvention _resourceNamingConvention;

        /// <summary>
        /// The convention is picked once here and reused for every resource and for
        /// GetFeatureResourceNamingConvention.
        /// </summary>
        public TestAssemblyFeatureFileProvider(Assembly assembly)
        {
            this.assembly = assembly;
            _resourceNamingConvention = HasLegacyFeatureResourceNamingConvention(assembly)
                ? new LegacyFeatureResourceNamingConvention()
                : new FeatureResourceNamingConvention();
        }

        public IEnumerable<FeatureFile> GetFeatureFileResources()
        {
            var assemblyName = assembly.GetName().Name;
            // Only resource names ending in .feature are read, compared case-sensitively.
            var featureResources = assembly.GetManifestResourceNames().Where(r => r.EndsWith(".feature"));
            // The result is a lazy Select, so resources are read only when it is enumerated, and
            // again on each enumeration.
            return GetFeatureFiles(assemblyName, featureResources);
        }

        public FeatureResourceNamingConvention GetFeatureResourceNamingConvention()
        {
            return _resourceNamingConvention;
        }

        private static bool HasLegacyFeatureResourceNamingConvention(Assembly assembly)
        {
            // Check if the SpecFlow version is lower than v3.8.0
            var specFlowReference = assembly.GetReferencedAssemblies().FirstOrDefault(r => r.Name != null && r.Name.Equals("TechTalk.SpecFlow"));
            return specFlowReference?.Version < new System.Version(3, 8, 0, 0);
        }

        private IEnumerable<FeatureFile> GetFeatureFiles(string assemblyName, IEnumerable<string> featureResources)
        {
            // Feature file path is not available when using TestAssembly, because features are Embedded Resources
            return featureResources.Select(featureResource =>
                new FeatureFile(GetContent(featureResource))
                {
                    FilePath = null,
                    RepositoryRootRelativePath = null,
                    FileName = _resourceNamingConvention.GetFeatureFileName(featureResource, assemblyName),
                    Folders = _resourceNamingConvention.GetFeatureFileFolders(featureResource, assemblyName)
                });
        }

        private string GetContent(string resourceIdentifier)
        {
            // The stream and reader are disposed after the whole text is read; StreamReader
            // assumes UTF-8 unless a byte order mark says otherwise.
            using (Stream stream = assembly.GetManifestResourceStream(resourceIdentifier))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
