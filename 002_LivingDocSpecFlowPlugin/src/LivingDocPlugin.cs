using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using BoDi;
using LivingDoc.Dtos;
using LivingDoc.SpecFlowPlugin;
using SpecFlow.Internal.Json;
using TechTalk.SpecFlow;
using TechTalk.SpecFlow.Configuration;
using TechTalk.SpecFlow.Plugins;
using TechTalk.SpecFlow.UnitTestProvider;

[assembly: RuntimePlugin(typeof(LivingDocPlugin))]

namespace LivingDoc.SpecFlowPlugin
{
    /// <summary>
    /// The runtime plugin that SpecFlow loads: when the test run ends, it parses the test
    /// assembly's embedded feature files and writes them as a feature-data JSON file, as the
    /// livingDocGenerator section of specflow.json says.
    /// </summary>
    public class LivingDocPlugin : IRuntimePlugin
    {
        public const string DefaultFilePath = "FeatureData.json";

        public void Initialize(RuntimePluginEvents runtimePluginEvents, RuntimePluginParameters runtimePluginParameters, UnitTestProviderConfiguration unitTestProviderConfiguration)
        {
            runtimePluginEvents.CustomizeGlobalDependencies += (sender, args) =>
                args.ObjectContainer.Resolve<RuntimePluginTestExecutionLifecycleEvents>().AfterTestRun += (_, afterTestRunArgs) => WriteFeatureData(afterTestRunArgs.ObjectContainer);
        }

        private static void WriteFeatureData(IObjectContainer container)
        {
            var settings = ReadSettings(container.Resolve<ISpecFlowJsonLocator>().GetSpecFlowJsonFilePath());
            if (string.Equals(settings.Enabled?.ToString(), "false", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            var testAssembly = container.Resolve<ITestRunnerManager>().TestAssembly;
            var featureLanguage = container.Resolve<SpecFlowConfiguration>().FeatureLanguage?.Name;
            var report = new Report
            {
                Nodes = new List<FeaturesNode> { new Parser(new FeatureFileResourceProvider()).Parse(testAssembly, featureLanguage) },
                GenerationTime = DateTime.UtcNow
            };

            var outputPath = Path.Combine(Path.GetDirectoryName(testAssembly.Location), settings.FilePath ?? DefaultFilePath);
            var json = JSONWriter.ToJson(report, new JsonSerializerSettings(false, false));
            File.WriteAllText(outputPath, json, new UTF8Encoding(false));
        }

        /// <summary>
        /// A missing specflow.json or a missing section gives the defaults.
        /// </summary>
        private static LivingDocGenerator ReadSettings(string specFlowJsonPath)
        {
            if (specFlowJsonPath == null || !File.Exists(specFlowJsonPath))
            {
                return new LivingDocGenerator();
            }

            return JSONParser.FromJson<SpecFlowJson>(File.ReadAllText(specFlowJsonPath)).LivingDocGenerator ?? new LivingDocGenerator();
        }

        /// <summary>
        /// The part of specflow.json that the plugin reads.
        /// </summary>
        private class SpecFlowJson
        {
            [DataMember(Name = "livingDocGenerator")]
            public LivingDocGenerator LivingDocGenerator { get; set; }
        }
    }
}
