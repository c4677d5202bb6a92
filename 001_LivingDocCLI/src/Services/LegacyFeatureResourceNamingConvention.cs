/*
 * Maps dotted embedded-resource names to feature file names and folder lists, and rewrites report
 * folder paths by replacing spaces with underscores.
 */
using System;
using System.Linq;
using LivingDoc.Dtos;

namespace LivingDoc.CLI.Services
{
    public class LegacyFeatureResourceNamingConvention :  FeatureResourceNamingConvention
    {
        public override void ApplyFolderPathNamingConvention(Report executionReport)
        {
            // Changes each execution result in place.
            foreach (var executionResult in executionReport.ExecutionResults)
            {
                executionResult.FeatureFolderPath = ApplyEmbeddedResourceNamingConvention(executionResult.FeatureFolderPath);
            }
        }
        
        /// <summary>
        /// With assembly "MyTests" and resource "MyTests.Features.Sub.Login.feature", the parts are
        /// Features, Sub, Login and feature, giving "Login.feature"; fewer than two parts gives
        /// null.
        /// </summary>
        public override string GetFeatureFileName(string featureResource, string assemblyName)
        {
            string[] splittedByDots = SplitByDots(featureResource, assemblyName);
            if (splittedByDots.Length >= 2)
            {
                return $"{splittedByDots[^2]}.{splittedByDots[^1]}";
            }
            else
            {
                return null;
            }
        }
        
        public override string[] GetFeatureFileFolders(string featureResource, string assemblyName)
        {
            string[] splittedByDots = SplitByDots(featureResource, assemblyName);
            if (splittedByDots.Length >= 2)
            {
                // Everything before the last two parts, so Features and Sub in the same example.
                return splittedByDots.Take(splittedByDots.Length - 2).ToArray();
            }
            else
            {
                return null;
            }
        }

        private string[] SplitByDots(string featureResource, string assemblyName)
        {
            // Assumes the resource name starts with the assembly name and a dot; the split drops
            // empty parts caused by repeated dots.
            var featureResourceRest = featureResource.Substring(assemblyName.Length + 1);// + ".", +1 means the dot after the name of the dll
            return featureResourceRest.Split(new []{'.'}, StringSplitOptions.RemoveEmptyEntries);
        }

        private string ApplyEmbeddedResourceNamingConvention(string folderPath)
        {
            return folderPath.Replace(" ", "_");
        }
    }
}
