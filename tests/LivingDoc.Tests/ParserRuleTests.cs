/*
 * Checks how feature text and embedded resource names shape the report. Two tests run the
 * feature-folder job and inspect the parsed step keywords, rules and title hashes. The third calls
 * both resource naming conventions directly, with no CLI run.
 */
using System.Linq;
using LivingDoc.CLI.Services;
using LivingDoc.Dtos;
using Xunit;

namespace LivingDoc.Tests
{
    /// <summary>
    /// How feature files and resource names become the feature tree.
    /// </summary>
    public class ParserRuleTests
    {
        [Fact]
        public void AndButAndAsteriskContinueThePreviousStepKeyword()
        {
            var cli = new Cli();
            // The scenario opens with And before any Given; with no earlier keyword, the test
            // expects it to count as Given.
            cli.Write("specs/a.feature", "Feature: F\nScenario: S\n  And first\n  Given g\n  And a\n  * star\n  When w\n  But b\n  Then t\n");

            var steps = cli.Run("feature-folder", "specs", "--output-type", "JSON").ReadReport().Nodes.Single().Features.Single().ScenarioDefinitions.Single().Steps;

            // StepKeyword continues the previous main keyword for And, But and *, while
            // GherkinKeyword keeps And and But as written and reports * as And.
            Assert.Equal(new[] { "Given", "Given", "Given", "Given", "When", "When", "Then" }, steps.Select(s => s.StepKeyword));
            Assert.Equal(new[] { "And", "Given", "And", "And", "When", "But", "Then" }, steps.Select(s => s.GherkinKeyword));
        }

        [Fact]
        public void ScenariosInsideARuleBelongToTheFeatureAndTitleHashesDependOnThePath()
        {
            var cli = new Cli();
            // The scenario sits inside a Rule, and the same text goes into two folders, so only
            // the path differs between them.
            const string feature = "Feature: F\nRule: R\n  Scenario: In rule\n    Given a step\n";
            cli.Write("specs/x/a.feature", feature);
            cli.Write("specs/y/a.feature", feature);

            var folders = cli.Run("feature-folder", "specs", "--output-type", "JSON").ReadReport().Nodes.Single().Folders;

            var x = folders.Single(f => f.Title == "x").Features.Single();
            var y = folders.Single(f => f.Title == "y").Features.Single();
            // The scenario inside the rule is listed directly under the feature.
            Assert.Equal("In rule", x.ScenarioDefinitions.Single().Title);
            // Features and scenarios with the same titles in different folders must still hash
            // differently.
            Assert.NotEqual(x.TitleHash, y.TitleHash);
            Assert.NotEqual(x.ScenarioDefinitions.Single().TitleHash, y.ScenarioDefinitions.Single().TitleHash);
        }

        [Fact]
        public void ResourceNamesSplitIntoFoldersAndFileNameByTheAssemblysConvention()
        {
            var legacy = new LegacyFeatureResourceNamingConvention();
            // Under the legacy convention, the dotted name My.Tests.Features.Login.feature with
            // assembly My.Tests is expected to give the file Login.feature and the single folder
            // Features.
            Assert.Equal("Login.feature", legacy.GetFeatureFileName("My.Tests.Features.Login.feature", "My.Tests"));
            Assert.Equal(new[] { "Features" }, legacy.GetFeatureFileFolders("My.Tests.Features.Login.feature", "My.Tests"));
            var executionReport = new Report { ExecutionResults = { new ExecutionResult { FeatureFolderPath = "My Features" } } };
            // The legacy convention also rewrites folder paths in execution results, turning the
            // space in My Features into an underscore.
            legacy.ApplyFolderPathNamingConvention(executionReport);
            Assert.Equal("My_Features", executionReport.ExecutionResults.Single().FeatureFolderPath);

            var current = new FeatureResourceNamingConvention();
            // The current convention reads a slash-separated name: the last part is the file, and
            // every part before it is a folder.
            Assert.Equal("Login.feature", current.GetFeatureFileName("Features/Auth/Login.feature", "My.Tests"));
            Assert.Equal(new[] { "Features", "Auth" }, current.GetFeatureFileFolders("Features/Auth/Login.feature", "My.Tests"));
        }
    }
}
