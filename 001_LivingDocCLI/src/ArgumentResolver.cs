/*
 * Parses the command line into one of three subcommands (feature-folder, test-assembly,
 * feature-data). Each subcommand fills a Parameters object and calls Handle with its matching
 * GeneratorSource. Handle makes the paths in Parameters absolute, expanding glob patterns against
 * the working folder, settles the output file path and creates its parent directory. It then gets
 * a Report from the report generator and passes it to the HTML generator or the JSON writer,
 * depending on --output-type. A CLIException is printed as an error and becomes exit code -1;
 * success returns 0.
 */
using System;
using System.Collections.Generic;
using System.CommandLine;
using System.CommandLine.Invocation;
using System.IO;
using System.Linq;
using Microsoft.Extensions.FileSystemGlobbing;

namespace LivingDoc.CLI
{
    public class ArgumentResolver
    {
        private readonly IConsole _console;
        private readonly IReportGenerator _reportGenerator;
        private readonly IHtmlGenerator _htmlGenerator;
        private readonly IJsonFileWriter _jsonFileWriter;

        public ArgumentResolver(IConsole console, IReportGenerator reportGenerator, IHtmlGenerator htmlGenerator, IJsonFileWriter jsonFileWriter)
        {
            _console = console;
            _reportGenerator = reportGenerator;
            _htmlGenerator = htmlGenerator;
            _jsonFileWriter = jsonFileWriter;
        }

        /// <summary>
        /// Builds the whole command tree on each call and runs it against args. The int returned is
        /// the process exit code: the handler's 0 or -1, or the parser's own code when the
        /// arguments do not parse.
        /// </summary>
        public int Resolve(string workingFolder, string[] args)
        {
            var rootCommand = new RootCommand("")
            {
                Name = "livingdoc",
                Description = "A dotnet tool for SpecFlow to generate a shareable HTML Gherkin feature execution report (living documentation). Use together with SpecFlow.Plus.LivingDocPlugin."
            };

            // These option objects are shared: the same instances are added to two or three
            // subcommands below. Only --project-name is created separately per subcommand, because
            // its description names a different default.
            var projectLanguageOption = new Option<string>("--project-language", "Language of the feature file.");
            var testExecutionJsonOption = new Option<FileSystemInfo[]>(new [] { "--test-execution-json", "-t" }, "Relative or absolute path to the test execution result JSON files. Relative GLOB pattern-matching is supported.");
            var titleOption = new Option<string>("--title", "The header of the generated Living Documentation.");
            var workItemUrlTemplateOption = new Option<string>("--work-item-url-template", "URL template to use to generate the work item links. e.g: https://dev.azure.com/fabrikam/FabrikamProj/_workitems/edit/{id}");
            var workItemPrefixOption = new Option<string>("--work-item-prefix", "Special tag you mark the scenarios with to link them to the respecting work items");
            var bindingAssembliesOption = new Option<FileSystemInfo[]>("--binding-assemblies","Relative or absolute path to the binding assemblies.");
            var outputOption = new Option<FileSystemInfo>(new[] { "--output", "-o" }, "Relative or absolute path to the output.");
            var outputTypeOption = new Option<OutPutType>("--output-type", "Type of the output file.");
            var includeOutputOption = new Option<IncludeTestOutput>("--include-test-output", "Include outputs in the FeatureData.json.");

            // CommandHandler.Create<Parameters> fills Parameters properties by matching option and
            // argument names. So the argument name "feature-folder" fills FeatureFolder,
            // "test-assembly" fills TestAssembly and "feature-data-json" fills FeatureDataJson.
            var featureFolderCommand = new Command("feature-folder")
                {
                    new Argument<FileSystemInfo>("feature-folder", "Relative or absolute path to the feature Folder"),
                    projectLanguageOption,
                    testExecutionJsonOption,
                    titleOption,
                    new Option<string>("--project-name", "This name is used by the root node in the tree. If you do not enter a name here, the name of the feature folder is used by default"),
                    workItemUrlTemplateOption,
                    workItemPrefixOption,
                    bindingAssembliesOption,
                    outputOption,
                    outputTypeOption,
                    includeOutputOption
                };

            var testAssemblyCommand = new Command("test-assembly")
            {
                    new Argument<FileSystemInfo>("test-assembly", "Relative or absolute path to the test assembly"),
                    projectLanguageOption,
                    testExecutionJsonOption,
                    titleOption,
                    new Option<string>("--project-name", "This name is used by the root node in the tree. If you do not enter a name here, the name of the test assembly is used by default"),
                    workItemUrlTemplateOption,
                    workItemPrefixOption,
                    bindingAssembliesOption,
                    outputOption,
                    outputTypeOption,
                    includeOutputOption
            };

            // This subcommand has no --project-language or --project-name, so those properties
            // stay null; the report read from the JSON already carries its nodes.
            var featureDataCommand = new Command("feature-data")
            {
                    new Argument<FileSystemInfo>("feature-data-json", "Relative or absolute path to the feature data json"),
                    testExecutionJsonOption,
                    titleOption,
                    workItemUrlTemplateOption,
                    workItemPrefixOption,
                    bindingAssembliesOption,
                    outputOption,
                    outputTypeOption,
                    includeOutputOption
            };

            rootCommand.Add(featureFolderCommand);
            rootCommand.Add(testAssemblyCommand);
            rootCommand.Add(featureDataCommand);

            // Each handler differs only in the GeneratorSource it passes, which later selects the
            // branch in ReportGenerator.Generate.
            testAssemblyCommand.Handler = CommandHandler.Create<Parameters>(p => Handle(workingFolder, GeneratorSource.TestAssembly, p));
            featureFolderCommand.Handler = CommandHandler.Create<Parameters>(p => Handle(workingFolder, GeneratorSource.FeatureFolder, p));
            featureDataCommand.Handler = CommandHandler.Create<Parameters>(p => Handle(workingFolder, GeneratorSource.FeatureDataJson, p));

            // Blocks on the async invocation and returns the exit code; output goes through the
            // injected IConsole.
            return rootCommand.InvokeAsync(args, _console).Result;
        }

        private int Handle(string workingFolder, GeneratorSource source, Parameters parameters)
        {
            try
            {
                // The feature folder is only made absolute, with no glob expansion. Whether it
                // exists is checked later in ReportGenerator.
                parameters.FeatureFolder = parameters.FeatureFolder == null ? null : Path.GetFullPath(parameters.FeatureFolder, workingFolder);
                // A pattern here must match exactly one file, or ResolveGlobbingPattern throws; a
                // plain path is taken as given without an existence check. A null or empty value
                // stays null.
                parameters.TestAssembly = ResolveGlobbingPattern(parameters.TestAssembly, workingFolder)?.FirstOrDefault();
                parameters.FeatureDataJson = ResolveGlobbingPattern(parameters.FeatureDataJson, workingFolder)?.FirstOrDefault();
                // Only test execution JSON patterns may match several files. Both lists come back
                // non-null, possibly empty, so later code can enumerate them without null checks.
                parameters.TestExecutionJson = ResolveGlobbingPatternList(parameters.TestExecutionJson, workingFolder, true);
                parameters.BindingAssemblies = ResolveGlobbingPatternList(parameters.BindingAssemblies, workingFolder);

                if (parameters.WorkItemUrlTemplate != null)
                {
                    // Strips every leading and trailing single quote, so a value passed as 'x{id}'
                    // becomes x{id}.
                    parameters.WorkItemUrlTemplate = parameters.WorkItemUrlTemplate.TrimStart('\'').TrimEnd('\'');
                }

                if (parameters.Output == null)
                {
                    // With no --output, the working folder itself is the target. The directory
                    // check below then gives it the default file name.
                    parameters.Output = workingFolder;
                }

                parameters.Output = Path.GetFullPath(parameters.Output, workingFolder);
                // This is the parent of Output, not Output itself. For -o out/report.html under
                // /w, the directory /w/out is created. A path to a directory that does not exist
                // yet is therefore treated as a file name inside its parent.
                var dir = Path.GetDirectoryName(parameters.Output);

                try
                {
                    // Directory.CreateDirectory does nothing when the directory already exists.
                    // Any failure is rethrown as CLIException so it ends in exit code -1 rather
                    // than an unhandled exception.
                    Directory.CreateDirectory(dir);
                }
                catch (Exception ex)
                {
                    throw new CLIException(
                        "An error occurred when trying to create all directories and subdirectories in the specified path. Error message: " +
                        ex.Message);
                }

                // When Output names an existing directory, the default file name for the output
                // type is appended, e.g. /w becomes /w/LivingDoc.html for HTML or
                // /w/FeatureData.json otherwise.
                if (IsDirectory(parameters.Output))
                {
                    parameters.Output = Path.Combine(parameters.Output, parameters.OutputType == OutPutType.HTML ? Parameters.DefaultOutputFileName : Parameters.DefaultJsonOutputFileName);
                }

                // All path rewriting above must be done first, because the generator reads the
                // resolved paths straight from parameters.
                var reportContent = _reportGenerator.Generate(source, parameters);

                if (parameters.OutputType == OutPutType.HTML)
                {
                    _htmlGenerator.CreateStandaloneHtml(reportContent, parameters);
                }

                if (parameters.OutputType == OutPutType.JSON)
                {
                    _jsonFileWriter.Write(reportContent, parameters.Output);
                }

                return 0;
            }
            catch (CLIException e)
            {
                // Only CLIException is caught here. Any other exception type leaves Handle and is
                // not turned into -1.
                ColoredConsole.WriteErrorLine(e.Message);
                return -1;
            }
        }

        // This helps to easily stub the method and simulate Directory Exists, as there is no way to simulate Directory.Exist using Filesystem.Abstraction package.
        protected virtual bool IsDirectory(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Expands each entry separately and concatenates the matches in input order; entries that
        /// are null or empty are skipped. A null list yields an empty list. Errors from any single
        /// pattern, such as no match, propagate and stop the whole run.
        /// </summary>
        private List<string> ResolveGlobbingPatternList(List<string> parameters, string workingFolder, bool enableMultipleFiles = false)
        {
            var result = new List<string>();
            foreach (var parameter in parameters ?? Enumerable.Empty<string>())
            {
                var matchingResult = ResolveGlobbingPattern(parameter, workingFolder, enableMultipleFiles);
                if (matchingResult != null && matchingResult.Count > 0)
                {
                    result.AddRange(matchingResult);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null for a null or empty value. It returns a single-item list with the absolute
        /// path when there is no wildcard. Otherwise it returns the absolute paths of the files
        /// matching the pattern under workingFolder.
        /// </summary>
        private List<string> ResolveGlobbingPattern(string parameter, string workingFolder, bool enableMultipleFiles = false)
        {
            if (string.IsNullOrEmpty(parameter))
            {
                return null;
            }

            var fullPath = Path.GetFullPath(parameter, workingFolder);
            // Only '?' and '*' mark a pattern. A path without them is returned as an absolute path
            // even if no such file exists.
            if (!fullPath.Contains('?') && !fullPath.Contains('*'))
            {
                return new List<string> { fullPath };
            }

            var matcher = new Matcher();
            matcher.AddInclude(parameter);
            var resultFiles = matcher.GetResultsInFullPath(workingFolder).ToList();

            if (resultFiles.Count == 0)
            {
                throw new CLIException("No files are matching the pattern: " + parameter);
            }

            if (!enableMultipleFiles && resultFiles.Count > 1)
            {
                // Unless multiple files are allowed, an ambiguous pattern is an error rather than
                // picking one of the matches.
                throw new CLIException("Multiple files are matching the pattern: " + parameter);
            }

            return resultFiles;
        }
    }
}
