/*
 * Produces the Report for one run. It builds the feature tree either by parsing feature files from
 * a folder or from a test assembly, or by reading an existing feature data JSON file. It warns
 * when no features were found or when the test execution files' creation times are more than 24
 * hours apart. It merges the test execution results into the report, and attaches an unused step
 * definitions report built from the binding assemblies. The resource naming convention used for
 * merging comes from the test assembly when that is the source; otherwise a default instance is
 * used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LivingDoc.CLI.Parser;
using LivingDoc.CLI.Services;
using LivingDoc.Dtos;
using LivingDoc.Dtos.StepDefinitionReports;

namespace LivingDoc.CLI
{
    public class ReportGenerator : IReportGenerator
    {
        private readonly IAssemblyLoader _assemblyLoader;
        private readonly IUnusedStepDefinitionsService _unusedStepDefinitionsService;
        private readonly IReportReader _reportReader;
        private readonly ITestExecutionJsonFilesMerger _testExecutionJsonFilesMerger;

        public ReportGenerator(IAssemblyLoader assemblyLoader, IReportReader reportReader, IUnusedStepDefinitionsService unusedStepDefinitionsService, ITestExecutionJsonFilesMerger testExecutionJsonFilesMerger)
        {
            _assemblyLoader = assemblyLoader;
            _unusedStepDefinitionsService = unusedStepDefinitionsService;
            _reportReader = reportReader;
            _testExecutionJsonFilesMerger = testExecutionJsonFilesMerger;
        }

        public Report Generate(GeneratorSource source, Parameters parameters)
        {
            Report reportToGenerate;
            // Only the test-assembly branch assigns this; the other sources fall back to a default
            // convention at the merge below.
            FeatureResourceNamingConvention featureResourceNamingConvention = null;

            // Wraps a single parsed feature tree as the only node of a new report, stamped with
            // the current UTC time.
            Report CreateReportFromFeatures(FeaturesNode features)
            {
                return new Report
                {
                    Nodes = new List<FeaturesNode> { features },
                    GenerationTime = DateTime.UtcNow
                };
            }

            switch (source)
            {
                case GeneratorSource.FeatureFolder:
                    if (!Directory.Exists(parameters.FeatureFolder))
                    {
                        throw new CLIException("Cannot find the specified featureFolder: " + parameters.FeatureFolder);
                    }

                    var featureFileDiscoverer = new FeatureFileDiscoverer(parameters.FeatureFolder);
                    var folderFeatureFileProvider = new FolderFeatureFileProvider(featureFileDiscoverer);
                    var parserFromFolder = new Parser.Parser(folderFeatureFileProvider);

                    // Without --project-name, the root node is named after the feature folder,
                    // e.g. /w/Specs gives Specs.
                    var projectNameFromFolder = parameters.ProjectName ?? new DirectoryInfo(parameters.FeatureFolder).Name;
                    reportToGenerate = CreateReportFromFeatures(parserFromFolder.Parse(projectNameFromFolder, parameters.ProjectLanguage, parameters.WorkItemPrefix, parameters.WorkItemUrlTemplate));
                    break;
                case GeneratorSource.TestAssembly:
                    if (!File.Exists(parameters.TestAssembly))
                    {
                        throw new CLIException("Cannot find the specified testAssembly: " + parameters.TestAssembly);
                    }

                    // The extension check ignores case, so .DLL and .Exe pass; it runs after the
                    // existence check, so a missing file reports that error first.
                    if (!new string[] { ".exe", ".dll" }.Contains(Path.GetExtension(parameters.TestAssembly), StringComparer.InvariantCultureIgnoreCase))
                    {
                        throw new CLIException("The specified file (" + parameters.TestAssembly + ") is not a valid executable (.exe) or library (.dll)");
                    }

                    var fileAssembly = _assemblyLoader.Load(parameters.TestAssembly);
                    var testAssemblyFeatureFileProvider = new TestAssemblyFeatureFileProvider(fileAssembly);
                    var parser = new Parser.Parser(testAssemblyFeatureFileProvider);
                    featureResourceNamingConvention = testAssemblyFeatureFileProvider.GetFeatureResourceNamingConvention();

                    // Without --project-name, the root node takes the assembly's simple name.
                    var projectName = parameters.ProjectName ?? fileAssembly.GetName().Name;
                    reportToGenerate = CreateReportFromFeatures(parser.Parse(projectName, parameters.ProjectLanguage, parameters.WorkItemPrefix, parameters.WorkItemUrlTemplate));

                    break;
                case GeneratorSource.FeatureDataJson:
                    var reportFromFeatureDataJson = _reportReader.ParseFeatureDataJson(parameters.FeatureDataJson);

                    // A null result and a result without Nodes both end here with the same
                    // message.
                    if (reportFromFeatureDataJson?.Nodes == null)
                    {
                        throw new CLIException("Invalid FeatureData.json, no 'Nodes' property was found.");
                    }

                    // This branch rejects an empty node list, so for this source the warning below
                    // can only fire through the first node's empty folders and features.
                    if (reportFromFeatureDataJson.Nodes.Count == 0)
                    {
                        throw new CLIException("Invalid FeatureData.json, the 'Nodes' property is empty.\nYou might have used a TestExecution.json which has to be passed in with the --test-execution-json option.");
                    }

                    reportToGenerate = reportFromFeatureDataJson;
                    break;
                default:
                    throw new ArgumentException();
            }

            // && binds tighter than ||, so this warns when there are no nodes, or when the first
            // node has neither folders nor features. Nodes beyond the first are not inspected.
            if (reportToGenerate.Nodes.Count == 0 || reportToGenerate.Nodes[0].Folders.Count == 0 && reportToGenerate.Nodes[0].Features.Count == 0)
            {
                Console.WriteLine("Warning: No feature files were discovered.");
            }

            // TestExecutionJson is never null here, because ArgumentResolver.Handle always sets it
            // to a list, which may be empty.
            VerifyTimeOfDataCreation(parameters);
            // Merging happens after the feature tree is complete, and before the step reports,
            // which are built from the merged nodes.
            _testExecutionJsonFilesMerger.MergeTestExecutionJsonFiles(parameters.TestExecutionJson, reportToGenerate, featureResourceNamingConvention ?? new FeatureResourceNamingConvention(), parameters.IncludeTestOutput);

            FillStepReports(reportToGenerate, parameters, source);

            return reportToGenerate;
        }

        /// <summary>
        /// Compares every pair of file creation times and prints one warning at the first pair more
        /// than 24 hours apart. For example, files created at 10:00 on one day and 11:00 the next
        /// day differ by 25 hours and trigger it. Each ordered pair is visited, so the direction of
        /// the difference does not matter. An empty or single-item list never warns.
        /// </summary>
        private void VerifyTimeOfDataCreation(Parameters parameters)
        {
            var currentTestExecutionJsonFilesCreationTime = parameters.TestExecutionJson.Select(File.GetCreationTime).ToList();

            foreach (var currentFileDate in currentTestExecutionJsonFilesCreationTime )
            {
                var hasFileTooMuchTimeDifference = currentTestExecutionJsonFilesCreationTime.Any(fileCreationTime => currentFileDate.Subtract(fileCreationTime).TotalHours > 24);

                if (hasFileTooMuchTimeDifference)
                {
                    Console.WriteLine("\nWarning: You have test execution data, that appears to be not from the same execution (date difference > 24hours). Please check if the following TestExecution.json files are the correct ones to generate the LivingDoc:\n- " + string.Join("\n- ", parameters.TestExecutionJson) + "\n");
                    return;
                }
            }
        }

        private void FillStepReports(Report report, Parameters parameters, GeneratorSource generatorSource)
        {
            // Makes sure StepReports exists; a report read from feature data JSON may already have
            // one.
            report.StepReports ??= new StepReports();

            // The list is copied so adding the test assembly does not change
            // parameters.BindingAssemblies; with the test-assembly source, the test assembly is
            // scanned as well.
            var bindingAssemblies = new List<string>(parameters.BindingAssemblies);
            if (!string.IsNullOrEmpty(parameters.TestAssembly))
            {
                bindingAssemblies.Add(parameters.TestAssembly);
            }

            var unusedStepDefinitionReport = _unusedStepDefinitionsService.BuildUnusedStepDefinitionsReport(report.Nodes, bindingAssemblies, generatorSource);
            // An unused step definition report that is already present is kept when the new
            // discovery result is ProjectReferenceMissing. Any other result replaces it, and with
            // no earlier report the new one is always stored.
            if (report.StepReports.UnusedStepDefinitionReport != null && unusedStepDefinitionReport.StepDefinitionDiscoveryResult == StepDefinitionDiscoveryResult.ProjectReferenceMissing)
            {
                return;
            }
            report.StepReports.UnusedStepDefinitionReport = unusedStepDefinitionReport;
        }
    }
}
