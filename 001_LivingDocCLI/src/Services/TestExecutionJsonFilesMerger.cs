/*
 * Folds several test-execution JSON files into a Report passed in by the caller, and changes that
 * Report in place. Each file is parsed and has the naming convention applied to its folder paths.
 * It may then lose its outputs, and its results are appended in file order.
 */
using System;
using System.Collections.Generic;
using LivingDoc.Dtos;

namespace LivingDoc.CLI.Services
{
    public class TestExecutionJsonFilesMerger : ITestExecutionJsonFilesMerger
    {
        private readonly IReportReader _reportReader;
        
        public TestExecutionJsonFilesMerger(IReportReader reportReader)
        {
            _reportReader = reportReader;
        }
        
        public void MergeTestExecutionJsonFiles(List<string> testExecutionJsonFiles, Report report, FeatureResourceNamingConvention featureResourceNamingConvention, IncludeTestOutput parametersIncludeTestOutput = IncludeTestOutput.All)
        {
            foreach (var testExecutionJsonFile in testExecutionJsonFiles)
            {
                // A file that cannot be read throws a CLIException, and results from earlier files
                // stay merged.
                var executionReport = _reportReader.ParseTestExecutionJsonFile(testExecutionJsonFile);
                featureResourceNamingConvention.ApplyFolderPathNamingConvention(executionReport);

                // With IncludeTestOutput.None, both result-level and step-level outputs are
                // cleared; any other value keeps them.
                if (parametersIncludeTestOutput == IncludeTestOutput.None)
                {
                    foreach (var executionResult in executionReport.ExecutionResults)
                    {
                        executionResult.Outputs = null;
                        if (executionResult.StepResults != null)
                        {
                            foreach (var stepResult in executionResult.StepResults)
                            {
                                stepResult.Outputs = null;
                            }
                        }
                    }
                }

                report.ExecutionResults.AddRange(executionReport.ExecutionResults);
                // The first non-empty plugin id wins, and later files never overwrite it.
                if (string.IsNullOrEmpty(report.PluginUserSpecFlowId))
                {
                    report.PluginUserSpecFlowId = executionReport.PluginUserSpecFlowId;
                }

                // Keeps the latest execution time: when the report holds an earlier time than this
                // file, the file's time replaces it.
                if (DateTime.Compare(report.ExecutionTime,executionReport.ExecutionTime) < 0)
                {
                    report.ExecutionTime = executionReport.ExecutionTime;
                }
            }
        }
    }
}
