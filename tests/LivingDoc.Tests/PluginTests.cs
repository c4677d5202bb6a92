/*
 * Drives the SpecFlow plugin against the sample assembly, which is loaded once into a static
 * field. It checks both the files the plugin writes and the feature tree its parser builds from
 * the sample's embedded feature files. RunSample swaps the specflow.json beside the test binaries
 * for a given configuration and fires the test run start and end hooks. It then restores the file
 * and reports which output files exist. Every test rewrites the same specflow.json and output
 * files, so the tests rely on xUnit running the tests of one class one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using LivingDoc.Dtos;
using LivingDoc.SpecFlowPlugin;
using SpecFlow.Internal.Json;
using TechTalk.SpecFlow;
using Xunit;

namespace LivingDoc.Tests
{
    /// <summary>
    /// The plugin as SpecFlow's runtime loads it from the sample assembly's folder.
    /// </summary>
    public class PluginTests
    {
        private static readonly Assembly Sample = Assembly.LoadFrom(Cli.SampleAssembly);

        /// <summary>
        /// Runs SpecFlow's test run start and end on the sample with the given specflow.json and
        /// returns the files the plugin wrote, relative to the sample's folder.
        /// </summary>
        private static string[] RunSample(string specFlowJson)
        {
            // Paths resolve against the test's base directory, and the returned names are relative
            // to it too, so a file in the output folder comes back as plugin-output/data.json.
            var folder = AppContext.BaseDirectory;
            var specFlowJsonPath = Path.Combine(folder, "specflow.json");
            var original = File.ReadAllText(specFlowJsonPath);
            var outputFolder = Path.Combine(folder, "plugin-output");
            // Recreating the folder empties it, so only this run's files are listed, and it also
            // gives Directory.GetFiles a folder to read.
            if (Directory.Exists(outputFolder))
            {
                Directory.Delete(outputFolder, true);
            }
            Directory.CreateDirectory(outputFolder);
            // Removes a FeatureData.json left by an earlier test; File.Delete does nothing when
            // the file is absent.
            File.Delete(Path.Combine(folder, "FeatureData.json"));
            File.WriteAllText(specFlowJsonPath, specFlowJson);
            try
            {
                TestRunnerManager.OnTestRunStart(Sample);
                TestRunnerManager.OnTestRunEnd(Sample);
            }
            finally
            {
                // Restoring in finally stops a failing hook from leaving this configuration in
                // place for later tests.
                File.WriteAllText(specFlowJsonPath, original);
            }

            // The default FeatureData.json is appended as a candidate and kept only if it exists,
            // so an empty array means the plugin wrote nothing.
            return Directory.GetFiles(outputFolder).Append(Path.Combine(folder, "FeatureData.json"))
                .Where(File.Exists)
                .Select(f => Path.GetRelativePath(folder, f))
                .ToArray();
        }

        [Fact]
        public void AtTheEndOfATestRunThePluginWritesTheFeatureTreeAsFeatureData()
        {
            // An empty configuration leaves the generator on and writes only the default file.
            Assert.Equal(new[] { "FeatureData.json" }, RunSample("{}"));

            var node = JSONParser.FromJson<Report>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "FeatureData.json"))).Nodes.Single();
            Assert.Equal("SampleSpecs", node.Title);
            var features = node.Folders.Single();
            Assert.Equal("Features", features.Title);
            Assert.Equal("Basket", features.Features.Single().Title);
            Assert.Equal("Checkout", features.Folders.Single().Features.Single().Title);
        }

        /// <summary>
        /// The enabled flag turns output off whether it is given as a JSON boolean or as a string.
        /// </summary>
        [Theory]
        [InlineData("{\"livingDocGenerator\": {\"enabled\": false}}")]
        [InlineData("{\"livingDocGenerator\": {\"enabled\": \"false\"}}")]
        public void NothingIsWrittenWhenTheGeneratorIsNotEnabled(string specFlowJson)
        {
            Assert.Empty(RunSample(specFlowJson));
        }

        [Fact]
        public void TheFilePathIsRelativeToTheTestAssemblysFolder()
        {
            // Only the configured file appears, so setting filePath also keeps the default
            // FeatureData.json from being written.
            Assert.Equal(
                new[] { Path.Combine("plugin-output", "data.json") },
                RunSample("{\"livingDocGenerator\": {\"enabled\": true, \"filePath\": \"plugin-output/data.json\"}}"));
        }

        [Fact]
        public void ParserReadsBackgroundsOutlinesAndTagsFromTheEmbeddedFeatureFiles()
        {
            var basket = new Parser(new FeatureFileResourceProvider()).Parse(Sample).Folders.Single().Features.Single();

            Assert.Equal(new[] { "@basket" }, basket.Tags);
            Assert.Equal("an empty basket", basket.BackGround.Steps.Single().Text);
            // The outline is the one scenario definition with examples; its header cells are
            // checked apart from its two data rows.
            var outline = basket.ScenarioDefinitions.Single(s => s.Examples != null);
            Assert.Equal(new[] { "count", "total" }, outline.Examples.Single().Table.Header.Cells);
            Assert.Equal(2, outline.Examples.Single().Table.TableRows.Count);
        }
    }
}
