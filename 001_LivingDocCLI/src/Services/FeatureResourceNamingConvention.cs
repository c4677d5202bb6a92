/*
 * Default mapping from a feature resource path to its file name and folder list, splitting on the
 * platform directory separator; its report hook does nothing.
 */
using System;
using System.IO;
using LivingDoc.Dtos;

namespace LivingDoc.CLI.Services
{
    public class FeatureResourceNamingConvention
    {
        public virtual void ApplyFolderPathNamingConvention(Report executionReport)
        {
        }

        public virtual string GetFeatureFileName(string featureResource, string assemblyName)
        {
            return Path.GetFileName(featureResource);
        }

        public virtual string[] GetFeatureFileFolders(string featureResource, string assemblyName)
        {
            return Path.GetDirectoryName(featureResource)?.Split(Path.DirectorySeparatorChar, StringSplitOptions.RemoveEmptyEntries);
        }

    }
}
