/*
 * Reads a report JSON file into a Report and turns a missing file or any parse failure into a
 * CLIException; the public methods differ only in the label used in messages.
 */
using System;
using System.IO;
using LivingDoc.Dtos;
using SpecFlow.Internal.Json;

namespace LivingDoc.CLI.Services
{
    public class ReportReader : IReportReader
    {
        public Report ParseFeatureDataJson(string featureDataJsonPath)
        {
            return ParseReportFromPath(featureDataJsonPath, "feature-data");
        }

        public Report ParseTestExecutionJsonFile(string testExecutionJsonPath)
        {
            return ParseReportFromPath(testExecutionJsonPath, "test-execution-json");
        }

        private Report ParseReportFromPath(string reportPath, string jsonType)
        {
            // The existence check comes first, so a missing file gets its own message.
            if (!File.Exists(reportPath))
            {
                throw new CLIException($"Cannot find the specified {jsonType}: {reportPath}");
            }

            try
            {
                // The parser gives null, rather than throwing, for text that is not a JSON object.
                return JSONParser.FromJson<Report>(File.ReadAllText(reportPath)) ?? throw new FormatException("the content is not a JSON object");
            }
            catch (Exception exception)
            {
                throw new CLIException($"Deserialization error: {exception.Message}, the specified {jsonType} file {reportPath} is not a valid JSON file.");
            }
        }
    }
}
