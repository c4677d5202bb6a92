namespace LivingDoc.Dtos.StepDefinitionReports
{
    /// <summary>
    /// Why the unused step definition report holds what it holds.
    /// </summary>
    public enum StepDefinitionDiscoveryResult
    {
        UnusedStepDefinitionsFound,
        NoUnusedStepDefinitionsFound,
        NoTestAssembliesAndCsFolderDefined,
        NoStepsFound,
        TestAssemblyContainsNoStepsDefinedInFeatureFiles,
        FeatureDataJsonContainsNoSteps,
        NoStepDefinitionsFound,
        ProjectReferenceMissing
    }
}
