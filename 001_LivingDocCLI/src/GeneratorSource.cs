/*
 * Names three input kinds that report generation and unused-step-definition reporting take.
 */
namespace LivingDoc.CLI
{
    public enum GeneratorSource
    {
        FeatureFolder,
        TestAssembly,
        FeatureDataJson
    }
}
