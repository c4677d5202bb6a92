/*
 * Feeds test-execution JSON files to the feature-folder job and checks how they are merged. One
 * test looks for the warning printed when the files' creation times lie far apart. The other
 * checks that --include-test-output None strips both scenario and step outputs.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace LivingDoc.Tests
{
    /// <summary>
    /// How test-execution files are merged into the report.
    /// </summary>
    public class ExecutionRuleTests
    {
        /// <summary>
        /// One scenario of feature Alpha with a scenario output and a step output, so removing each
        /// kind of output can be checked.
        /// </summary>
        private const string ResultWithOutputs = "{\"ExecutionResults\":[{\"FeatureTitle\":\"Alpha\",\"ScenarioTitle\":\"One\",\"Status\":\"OK\",\"Outputs\":[\"out\"],\"StepResults\":[{\"Status\":\"OK\",\"Outputs\":[\"step out\"]}]}]}";

        [Fact]
        public void FilesMadeMoreThan24HoursApartGiveAWarning()
        {
            var cli = new Cli();
            cli.Write("specs/a.feature", "Feature: Alpha\n");
            var first = cli.Write("results/1.json", ResultWithOutputs);
            cli.Write("results/2.json", ResultWithOutputs);
            cli.Run("feature-folder", "specs", "-t", "results/*.json", "--output-type", "JSON");
            Assert.DoesNotContain("Warning: You have test execution data", cli.Output);

            // Backdating one file by 25 hours puts the pair more than 24 hours apart; the same two
            // files gave no warning in the run above.
            File.SetCreationTime(first, DateTime.Now.AddHours(-25));
            cli.Run("feature-folder", "specs", "-t", "results/*.json", "--output-type", "JSON");

            Assert.Contains("Warning: You have test execution data, that appears to be not from the same execution", cli.Output);
        }

        [Fact]
        public void IncludeTestOutputNoneDropsEveryOutput()
        {
            var cli = new Cli();
            cli.Write("specs/a.feature", "Feature: Alpha\n");
            cli.Write("result.json", ResultWithOutputs);

            var result = cli.Run("feature-folder", "specs", "-t", "result.json", "--include-test-output", "None", "--output-type", "JSON")
                .ReadReport().ExecutionResults.Single();

            Assert.Null(result.Outputs);
            Assert.Null(result.StepResults.Single().Outputs);
        }
    }
}
