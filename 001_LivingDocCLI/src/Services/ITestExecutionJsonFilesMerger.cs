/*
 * Contract that takes several test execution JSON file paths and a Report, together with a
 * resource naming convention and an IncludeTestOutput setting, and returns nothing.
 */
using System.Collections.Generic;
using LivingDoc.Dtos;

namespace LivingDoc.CLI.Services
{
    public interface ITestExecutionJsonFilesMerger
    {
        void MergeTestExecutionJsonFiles(
            List<string> testExecutionJsonFiles,
            Report report,
            FeatureResourceNamingConvention featureResourceNamingConvention,
            IncludeTestOutput includeTestOutput);
    }
}
