/*
 * Each test drives the CLI through Cli, which builds the services the way Program does and runs
 * the argument resolver in a fresh temporary working folder. The tests write inputs into that
 * folder and pass paths relative to it. They then check the exit code, the console output, or the
 * report read back from disk. The tests cover the feature-folder, test-assembly and feature-data
 * jobs, HTML and JSON output, glob-matched execution results, work-item links, project language,
 * user-facing errors, help and version.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LivingDoc.CLI.Parser;
using LivingDoc.Dtos.StepDefinitionReports;
using Xunit;

namespace LivingDoc.Tests
{
    /// <summary>
    /// One test for each job of livingdoc, run as Program joins it.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void FeatureFolderMakesFeatureFilesFeaturesAndSubfoldersFolderNodes()
        {
            var cli = new Cli();
            cli.Write("specs/Sub/a.feature", "Feature: Alpha\nScenario: One\n  Given a thing\n");
            cli.Write("specs/b.feature", "Feature: Beta\n");
            // Pointing this variable at the working folder makes the test expect RepositoryPath
            // relative to it, so a.feature gives specs/Sub/a.feature.
            Environment.SetEnvironmentVariable(FolderFeatureFileProvider.LivingdocCLIRepositoryRootDirectory, cli.WorkingFolder);
            try
            {
                cli.Run("feature-folder", "specs", "--output-type", "JSON");
            }
            finally
            {
                // Cleared in finally so the variable does not leak into the tests that follow;
                // they run one at a time in the same process.
                Environment.SetEnvironmentVariable(FolderFeatureFileProvider.LivingdocCLIRepositoryRootDirectory, null);
            }

            var node = cli.ReadReport().Nodes.Single();
            // The root node takes the folder's name; a feature file directly in it is one of its
            // features, and a subfolder becomes a folder node.
            Assert.Equal("specs", node.Title);
            Assert.Equal("Beta", node.Features.Single().Title);
            Assert.Equal("Sub", node.Folders.Single().Title);
            var alpha = node.Folders.Single().Features.Single();
            Assert.Equal("Alpha", alpha.Title);
            Assert.Equal("specs/Sub/a.feature", alpha.RepositoryPath);
        }

        [Fact]
        public void TestAssemblyMakesItsEmbeddedFeaturesTheTreeAndIsSearchedForStepDefinitions()
        {
            // The tree comes from the feature files embedded in the sample assembly. The same
            // assembly is searched for step definitions without --binding-assemblies, so an unused
            // one is expected.
            var report = new Cli().Run("test-assembly", Cli.SampleAssembly, "--output-type", "JSON").ReadReport();

            var node = report.Nodes.Single();
            Assert.Equal("SampleSpecs", node.Title);
            // The titles are sorted before comparing, so the order of the embedded resources does
            // not matter.
            Assert.Equal(new[] { "Basket", "Checkout" }, node.Features.Select(f => f.Title).OrderBy(t => t));
            Assert.Contains(report.StepReports.UnusedStepDefinitionReport.UnusedStepDefinitions, u => u.MethodName == "WhenIEmptyTheBasket");
        }

        [Fact]
        public void FeatureDataFileBecomesTheReport()
        {
            var cli = new Cli();
            cli.Write("specs/a.feature", "Feature: Alpha\n");
            cli.Run("feature-folder", "specs", "--output-type", "JSON", "-o", "data.json");

            // The JSON written by the first run is read back as the feature-data input, and the
            // result goes to a second file.
            cli.Run("feature-data", "data.json", "--output-type", "JSON", "-o", "report.json");

            Assert.Equal("Alpha", cli.ReadReport("report.json").Nodes.Single().Features.Single().Title);

            // A feature written with a null background still has its steps collected.
            cli.Write("nobg.json", "{\"Nodes\":[{\"Title\":\"P\",\"Features\":[{\"Title\":\"Beta\",\"Tags\":[],\"BackGround\":null}]}]}");
            // ReadReport asserts exit code 0 first, so a crash while collecting steps from the
            // feature with a null background fails the test here.
            cli.Run("feature-data", "nobg.json", "--binding-assemblies", Cli.SampleAssembly, "--output-type", "JSON", "-o", "nobg-report.json");
            Assert.Equal("Beta", cli.ReadReport("nobg-report.json").Nodes.Single().Features.Single().Title);
        }

        [Fact]
        public void HtmlOutputIsOneStandalonePageInTheWorkingFolderByDefault()
        {
            var cli = new Cli();
            // The step text holds < and & so the test can check how they appear inside the page.
            cli.Write("specs/a.feature", "Feature: Alpha\nScenario: One\n  Given a <b> & c\n");

            // With no --output-type and no -o, the test expects LivingDoc.html in the working
            // folder.
            cli.Run("feature-folder", "specs", "--title", "My Doc", "--binding-assemblies", Cli.SampleAssembly);

            Assert.Equal(0, cli.ExitCode);
            var html = cli.Read("LivingDoc.html");
            Assert.Contains("<title>My Doc</title>", html);
            Assert.Contains("\"Text\":\"a \\u003Cb\\u003e \\u0026 c\"", html);
            Assert.Contains("\"StepDefinitionDiscoveryResult\":\"UnusedStepDefinitionsFound\"", html);
            // No "_set_by_cli>" marker may be left in the written page.
            Assert.DoesNotContain("_set_by_cli>", html);
        }

        [Fact]
        public void JsonOutputIntoAFolderIsFeatureDataJson()
        {
            var cli = new Cli();
            cli.Write("specs/a.feature", "Feature: Alpha\n");

            // The trailing slash makes -o a folder; with JSON output, the test expects the file in
            // it to be named FeatureData.json.
            cli.Run("feature-folder", "specs", "--output-type", "JSON", "-o", "out/");

            Assert.Equal("Alpha", cli.ReadReport("out/FeatureData.json").Nodes.Single().Features.Single().Title);
        }

        [Fact]
        public void TestExecutionResultsMatchedByAGlobAreMergedKeepingTheLatestExecutionTime()
        {
            var cli = new Cli();
            cli.Write("specs/a.feature", "Feature: Alpha\nScenario: One\n  Given a thing\n");
            // The two files name the same scenario but differ in status and execution time; the
            // first file holds the later time.
            cli.Write("results/1.json", "{\"ExecutionTime\":\"2026-01-02T09:00:00\",\"ExecutionResults\":[{\"FeatureTitle\":\"Alpha\",\"ScenarioTitle\":\"One\",\"Status\":\"OK\"}]}");
            cli.Write("results/2.json", "{\"ExecutionTime\":\"2026-01-01T10:00:00\",\"ExecutionResults\":[{\"FeatureTitle\":\"Alpha\",\"ScenarioTitle\":\"One\",\"Status\":\"TestError\"}]}");

            var report = cli.Run("feature-folder", "specs", "-t", "results/*.json", "--output-type", "JSON").ReadReport();

            // Both results are kept even though they name the same scenario; the statuses are
            // sorted so file order does not matter.
            Assert.Equal(new[] { "OK", "TestError" }, report.ExecutionResults.Select(r => r.Status).OrderBy(s => s));
            // The report takes the latest of the files' execution times, which is the one in
            // 1.json.
            Assert.Equal(new DateTime(2026, 1, 2, 9, 0, 0), report.ExecutionTime);
        }

        [Fact]
        public void UnusedStepDefinitionsAreTheBindingsThatNoStepUses()
        {
            // Sample feature files are checked against the sample assembly; the two expected
            // unused methods are compared after sorting by name.
            var cli = new Cli().Run("feature-folder", Cli.SampleFeatures, "--binding-assemblies", Cli.SampleAssembly, "--output-type", "JSON");

            var unused = cli.ReadReport().StepReports.UnusedStepDefinitionReport;
            Assert.Equal(StepDefinitionDiscoveryResult.UnusedStepDefinitionsFound, unused.StepDefinitionDiscoveryResult);
            Assert.Equal(
                new[] { "SampleSpecs.BasketSteps.GivenACustomer", "SampleSpecs.BasketSteps.WhenIEmptyTheBasket" },
                unused.UnusedStepDefinitions.Select(u => u.FullyQualifiedName).OrderBy(n => n));
        }

        [Fact]
        public void WorkItemPrefixWithTemplateMakesLinksAndOneWithoutTheOtherWarns()
        {
            var cli = new Cli();
            // The feature's tag starts with the prefix WI, so work-item linking applies to it.
            cli.Write("specs/a.feature", "@WI12\nFeature: Alpha\n");

            cli.Run("feature-folder", "specs", "--work-item-prefix", "WI", "--work-item-url-template", "'https://example.org/{id}'", "-o", "linked.html");
            var linked = cli.Read("linked.html");
            // The template was passed with its single quotes and is expected in the page
            // unchanged, quotes included.
            Assert.Contains("'https://example.org/{id}'", linked);
            Assert.Contains("\"Prefix\":\"WI\"", linked);

            // A prefix with no template prints a warning, and the new page must not hold the
            // template used in the earlier run.
            cli.Run("feature-folder", "specs", "--work-item-prefix", "WI", "-o", "unlinked.html");
            Assert.Contains("Warning: Work Item link configuration is skipped", cli.Output);
            Assert.DoesNotContain("example.org", cli.Read("unlinked.html"));
        }

        [Fact]
        public void ProjectLanguageIsTheDefaultLanguageOfTheFeatureFiles()
        {
            var cli = new Cli();
            // The German keywords parse only because of --project-language de; the feature text
            // has no language line of its own.
            cli.Write("specs/a.feature", "Funktionalität: Korb\nSzenario: Leer\n  Angenommen ein leerer Korb\n  Und noch etwas\n");

            var report = cli.Run("feature-folder", "specs", "--project-language", "de", "--output-type", "JSON").ReadReport();

            var steps = report.Nodes.Single().Features.Single().ScenarioDefinitions.Single().Steps;
            // Keyword keeps the German words, while StepKeyword gives the English step type, and
            // Und continues Angenommen as Given.
            Assert.Equal(new[] { "Angenommen", "Und" }, steps.Select(s => s.Keyword));
            Assert.Equal(new[] { "Given", "Given" }, steps.Select(s => s.StepKeyword));
        }

        [Theory]
        [InlineData("feature-folder missing", "Cannot find the specified featureFolder: ")]
        [InlineData("test-assembly missing.dll", "Cannot find the specified testAssembly: ")]
        [InlineData("test-assembly notes.txt", "is not a valid executable (.exe) or library (.dll)")]
        [InlineData("feature-folder specs -t bad.json", "Deserialization error: ")]
        [InlineData("feature-data no-nodes.json", "Invalid FeatureData.json, no 'Nodes' property was found.")]
        [InlineData("feature-data empty-nodes.json", "Invalid FeatureData.json, the 'Nodes' property is empty.")]
        [InlineData("feature-folder specs -t results/*.json", "No files are matching the pattern: results/*.json")]
        [InlineData("test-assembly two/*.dll", "Multiple files are matching the pattern: two/*.dll")]
        [InlineData("feature-folder specs -o notes.txt/out.html", "An error occurred when trying to create all directories")]
        [InlineData("feature-folder duplicates", "(2:1): Scenario 'S' already contains an example column with header 'a'")]
        public void ErrorsMeantForTheUserArePrintedAndEndWithMinusOne(string args, string message)
        {
            // Every input any case needs is written first, so the cases differ only in their
            // arguments.
            var cli = new Cli();
            cli.Write("specs/a.feature", "Feature: Alpha\n");
            // The empty notes.txt serves two cases: an input that is not an assembly, and a file
            // standing where -o needs a folder.
            cli.Write("notes.txt", "");
            cli.Write("bad.json", "{not json");
            cli.Write("no-nodes.json", "{}");
            cli.Write("empty-nodes.json", "{\"Nodes\":[]}");
            cli.Write("two/a.dll", "");
            cli.Write("two/b.dll", "");
            // The Examples table repeats the header a, and the expected message points at the
            // outline by (line:column), here 2:1.
            cli.Write("duplicates/a.feature", "Feature: F\nScenario Outline: S\n  Given <a>\nExamples:\n  | a | a |\n  | 1 | 2 |\n");

            // Splitting on spaces is enough here, because no argument in these cases contains a
            // space.
            cli.Run(args.Split(' '));

            Assert.Equal(-1, cli.ExitCode);
            // Each user-facing error gives exit code -1 and prints "Error: " and then the expected
            // text, which is escaped so it can be used in the regex.
            Assert.Matches("Error: .*" + Regex.Escape(message), cli.Output);
        }

        [Fact]
        public void HelpListsTheCommandsAndVersionPrintsTheVersion()
        {
            var help = new Cli().Run("--help").Output;
            Assert.Contains("feature-folder <feature-folder>", help);
            Assert.Contains("test-assembly <test-assembly>", help);
            Assert.Contains("feature-data <feature-data-json>", help);

            // The --version output must begin with three dot-separated numbers.
            Assert.Matches(@"^\d+\.\d+\.\d+", new Cli().Run("--version").Output);
        }
    }
}
