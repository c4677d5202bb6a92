/*
 * Turns each file found by a discoverer into a FeatureFile, with paths relative to the features
 * folder and, when an environment variable names a repository root, relative to that root too. The
 * folder chain is split out of the relative path so the parser can nest each feature under folder
 * nodes.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace LivingDoc.CLI.Parser
{
    public class FolderFeatureFileProvider : IFeatureFileProvider { 
        public const string LivingdocCLIRepositoryRootDirectory = "LivingDoc.CLI.RepositoryRootDirectory";

        private readonly IFeatureFileDiscoverer _featureFileDiscoverer;

        public FolderFeatureFileProvider(IFeatureFileDiscoverer featureFileDiscoverer)
        {
            _featureFileDiscoverer = featureFileDiscoverer;
        }

        public IEnumerable<FeatureFile> GetFeatureFileResources()
        {
            var featureFiles = _featureFileDiscoverer.GetFeatureFiles();

            var result = new List<FeatureFile>();

            // Read once per call; when unset, RepositoryRootRelativePath stays null and the parser
            // hashes folders plus file name instead.
            var repoRootDirectory = Environment.GetEnvironmentVariable(LivingdocCLIRepositoryRootDirectory);

            foreach (var featureFile in featureFiles)
            {
                var filePath = Path.GetRelativePath(_featureFileDiscoverer.FeaturesFolder, featureFile);
                // For features/a/b/x.feature, FilePath is a/b/x.feature and Folders is [a, b]; a
                // file directly in the root has an empty directory name, so Folders is empty.
                result.Add(new FeatureFile(_featureFileDiscoverer.GetContent(featureFile))
                {
                    FilePath = filePath,
                    RepositoryRootRelativePath = repoRootDirectory != null ? Path.GetRelativePath(repoRootDirectory, featureFile) : null,
                    FileName = Path.GetFileName(featureFile),
                    Folders = Path.GetDirectoryName(filePath).Split(Path.DirectorySeparatorChar, StringSplitOptions.RemoveEmptyEntries)
                });
            }

            return result;
        }
    }
}
