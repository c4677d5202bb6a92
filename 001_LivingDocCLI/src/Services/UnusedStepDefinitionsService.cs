/*
 * Builds a report of step definitions in test assemblies that no feature step uses. Inputs are
 * checked in order: assemblies given, steps found in the features, then bindings found. The first
 * gap ends the check with a result code explaining it and an empty list. Otherwise the
 * unused-definition collector compares bindings with steps, and each binding it returns is mapped
 * to a report entry.
 */
using System.Collections.Generic;
using System.Linq;
using LivingDoc.Dtos;
using LivingDoc.Dtos.StepDefinitionReports;

namespace LivingDoc.CLI.Services
{
    public class UnusedStepDefinitionsService : IUnusedStepDefinitionsService
    {
        private readonly IStepInformationCollector _stepInformationCollector;
        private readonly IBindingCollector _bindingCollector;
        private readonly IUnusedStepDefinitionCollector _unusedStepDefinitionCollector;

        public UnusedStepDefinitionsService(IStepInformationCollector stepInformationCollector,
            IBindingCollector bindingCollector, IUnusedStepDefinitionCollector unusedStepDefinitionCollector)
        {
            _stepInformationCollector = stepInformationCollector;
            _bindingCollector = bindingCollector;
            _unusedStepDefinitionCollector = unusedStepDefinitionCollector;
        }

        /// <summary>
        /// The order of checks sets which code wins: missing assemblies before missing steps,
        /// before missing bindings. With no steps from a TestAssembly source, the result is
        /// TestAssemblyContainsNoStepsDefinedInFeatureFiles even if bindings exist.
        /// </summary>
        private (StepDefinitionDiscoveryResult, List<BindingInfo>) GetUnusedStepDefinitions(List<FeaturesNode> featureNodes, List<string> testAssemblyPaths, GeneratorSource generatorSource)
        {
            var matchingBindings = new List<BindingInfo>();

            if (!testAssemblyPaths.Any())
            {
                return (StepDefinitionDiscoveryResult.NoTestAssembliesAndCsFolderDefined, matchingBindings);
            }

            var stepInformations = _stepInformationCollector.GetStepInformation(featureNodes);

            if (!stepInformations.Any())
            {
                // A generatorSource not listed here leaves the switch, and the checks continue
                // with an empty step list.
                switch (generatorSource)
                {
                    case GeneratorSource.FeatureFolder:
                        return (StepDefinitionDiscoveryResult.NoStepsFound, matchingBindings);
                    case GeneratorSource.TestAssembly:
                        return (StepDefinitionDiscoveryResult.TestAssemblyContainsNoStepsDefinedInFeatureFiles, matchingBindings);
                    case GeneratorSource.FeatureDataJson:
                        return (StepDefinitionDiscoveryResult.FeatureDataJsonContainsNoSteps, matchingBindings);
                }
            }

            // The binding collector is called only after assemblies are given and steps are found.
            var stepDefinitions = _bindingCollector.GetBindings(testAssemblyPaths);

            if (!stepDefinitions.Any())
            {
                return (StepDefinitionDiscoveryResult.NoStepDefinitionsFound, matchingBindings);
            }

            // An empty result here means every definition matched some step.
            matchingBindings = _unusedStepDefinitionCollector.CollectUnusedStepDefinitions(stepDefinitions, stepInformations);

            if (matchingBindings.Any())
            {
                return (StepDefinitionDiscoveryResult.UnusedStepDefinitionsFound, matchingBindings);
            }

            return (StepDefinitionDiscoveryResult.NoUnusedStepDefinitionsFound, matchingBindings);
        }

        public UnusedStepDefinitionReport BuildUnusedStepDefinitionsReport(List<FeaturesNode> featureNodes, List<string> testAssemblyPaths, GeneratorSource generatorSource)
        {
            // The bindings list is empty for every result except UnusedStepDefinitionsFound, so
            // only that case yields report entries.
            var (result, bindings) = GetUnusedStepDefinitions(featureNodes, testAssemblyPaths, generatorSource);

            var unusedStepDefinitions = bindings
                .Select(u => BuildUnusedStepDefinition(u))
                .ToList();


            return new UnusedStepDefinitionReport
            {
                UnusedStepDefinitions = unusedStepDefinitions,
                StepDefinitionDiscoveryResult = result
            };
        }

        /// <summary>
        /// Parameters stays null when the binding's list is null instead of becoming empty. Each
        /// parameter keeps only its name and short type name, such as Int32 rather than
        /// System.Int32.
        /// </summary>
        private static UnusedStepDefinition BuildUnusedStepDefinition(BindingInfo bindingInfo)
        {
            return new UnusedStepDefinition
            {
                ClassName = bindingInfo.ClassName,
                MethodName = bindingInfo.MethodName,
                FullyQualifiedName = bindingInfo.FullyQualifiedName,
                Regex = bindingInfo.RegexString,
                StepDefinitionAttributeName = bindingInfo.StepDefinitionAttributeName,
                StepDefinitionTypes = bindingInfo.StepDefinitionTypes,
                Parameters = bindingInfo.Parameters?
                    .Select(p => new MethodParameterInfo
                    {
                        Name = p.Name,
                        Type = p.ParameterType.Name
                    })
                    .ToList()
            };
        }
    }
}
