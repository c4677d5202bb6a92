/*
 * Contract that builds an UnusedStepDefinitionReport from feature nodes, test assembly paths and a
 * GeneratorSource; the first two match the inputs of IStepInformationCollector and
 * IBindingCollector.
 */
using System.Collections.Generic;
using LivingDoc.Dtos;
using LivingDoc.Dtos.StepDefinitionReports;

namespace LivingDoc.CLI.Services
{
    public interface IUnusedStepDefinitionsService
    {
        UnusedStepDefinitionReport BuildUnusedStepDefinitionsReport(
            List<FeaturesNode> featureNodes,
            List<string> testAssemblyPaths,
            GeneratorSource generatorSource);
    }
}
