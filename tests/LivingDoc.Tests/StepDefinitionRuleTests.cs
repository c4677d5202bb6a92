/*
 * Checks which step definitions the unused step definitions report treats as used. The first test
 * calls the collector directly on hand-built bindings and one step. The second runs the command
 * line on small feature folders, a feature data file and assemblies. Each case then checks the
 * discovery result the report gives. Placeholder tokens in the arguments let a case name the
 * sample or DTOS assembly, whose paths are only known at run time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LivingDoc.CLI.Services;
using LivingDoc.Dtos;
using LivingDoc.Dtos.StepDefinitionReports;
using Xunit;

namespace LivingDoc.Tests
{
    /// <summary>
    /// How steps are matched to step definitions for the unused step definitions report.
    /// </summary>
    public class StepDefinitionRuleTests
    {
        [Fact]
        public void BindingsMatchByKeywordAndScopeAndOnlyTheMostSpecificIsUsed()
        {
            // Every binding built here has one keyword and the same regular expression, so only
            // the keyword and the scope decide whether it matches the step.
            BindingInfo Binding(string name, string type, ScopeInfo scope = null)
            {
                var binding = new BindingInfo { MethodName = name, StepDefinitionTypes = new List<string> { type }, Regex = new Regex("^a step$") };
                if (scope != null)
                {
                    binding.ScopeInfo.Add(scope);
                }
                return binding;
            }

            var bindings = new List<BindingInfo>
            {
                Binding("General", "Given"),
                Binding("OtherKeyword", "When"),
                Binding("ByTag", "Given", new ScopeInfo { Tag = "fast", ScopeLevelType = ScopeLevelType.Method }),
                Binding("ByTagAndFeature", "Given", new ScopeInfo { Tag = "fast", FeatureTitle = "F", ScopeLevelType = ScopeLevelType.Method }),
                Binding("ByOtherScenario", "Given", new ScopeInfo { ScenarioTitle = "Other", ScopeLevelType = ScopeLevelType.Class })
            };
            var step = new StepInformation { StepKeyword = "Given", StepText = "a step", FeatureTitle = "F", ScenarioTitle = "S", Tags = { "fast" } };

            var unused = new UnusedStepDefinitionCollector().CollectUnusedStepDefinitions(bindings, new List<StepInformation> { step });

            // Tracing the step: OtherKeyword fails on the keyword and ByOtherScenario on its
            // scenario title. General, ByTag and ByTagAndFeature all match, and ByTagAndFeature
            // wins with two scope conditions against one for ByTag and none for General, so only
            // it is used. The unused ones keep the order of the input list.
            Assert.Equal(new[] { "General", "OtherKeyword", "ByTag", "ByOtherScenario" }, unused.Select(b => b.MethodName));
        }

        /// <summary>
        /// DTOS is an assembly with no bindings and no features. The all-used features use the
        /// sample's apple-counting bindings only through their outline rows, so that case also
        /// fails when example rows are not filled into the steps.
        /// </summary>
        [Theory]
        [InlineData("feature-folder steps", StepDefinitionDiscoveryResult.NoTestAssembliesAndCsFolderDefined)]
        [InlineData("feature-folder no-steps --binding-assemblies SAMPLE", StepDefinitionDiscoveryResult.NoStepsFound)]
        [InlineData("test-assembly DTOS", StepDefinitionDiscoveryResult.TestAssemblyContainsNoStepsDefinedInFeatureFiles)]
        [InlineData("feature-data no-steps.json --binding-assemblies SAMPLE", StepDefinitionDiscoveryResult.FeatureDataJsonContainsNoSteps)]
        [InlineData("feature-folder steps --binding-assemblies DTOS", StepDefinitionDiscoveryResult.NoStepDefinitionsFound)]
        [InlineData("feature-folder all-used --binding-assemblies SAMPLE", StepDefinitionDiscoveryResult.NoUnusedStepDefinitionsFound)]
        public void TheReportSaysWhatItsDiscoveryFound(string args, StepDefinitionDiscoveryResult expected)
        {
            var cli = new Cli();
            cli.Write("steps/a.feature", "Feature: F\nScenario: S\n  Given a step\n");
            // A feature with no scenarios gives the tool features to read but no steps.
            cli.Write("no-steps/a.feature", "Feature: F\n");
            // A single titled node with no features, so the feature data holds no steps.
            cli.Write("no-steps.json", "{\"Nodes\":[{\"Title\":\"N\"}]}");
            cli.Write("all-used/basket.feature", "Feature: Basket\nScenario Outline: O\n  Given an empty basket\n  And a customer\n  When I add <count> apples\n  And I empty the basket\n  Then the basket holds <none> apples\nExamples:\n  | count | none |\n  | 2     | 0    |\n");
            // The scenario is tagged express, so both Checkout-scoped bindings match here. The
            // Basket feature is then the only user of the unscoped a customer binding.
            cli.Write("all-used/checkout.feature", "Feature: Checkout\n@express\nScenario: E\n  Given a customer\n  Then the customer pays for 2 apples\n");

            // Attribute arguments must be constants, so the SAMPLE and DTOS tokens are swapped for
            // real paths here. JSON output is added to every case before the string is split on
            // spaces.
            var report = cli.Run((args.Replace("SAMPLE", Cli.SampleAssembly).Replace("DTOS", Path.Combine(AppContext.BaseDirectory, "LivingDoc.Dtos.dll")) + " --output-type JSON").Split(' ')).ReadReport();

            Assert.Equal(expected, report.StepReports.UnusedStepDefinitionReport.StepDefinitionDiscoveryResult);
        }
    }
}
