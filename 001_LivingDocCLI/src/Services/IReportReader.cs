/*
 * Contract that reads a Report from either a test execution JSON file or a feature data JSON file.
 */
using LivingDoc.Dtos;

namespace LivingDoc.CLI.Services
{
    public interface IReportReader
    {
        Report ParseTestExecutionJsonFile(string testExecutionJsonPath);

        Report ParseFeatureDataJson(string featureDataJsonPath);
    }
}
