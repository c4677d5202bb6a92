/*
 * Contract that produces StepInformation entries from a list of FeaturesNode values.
 */
using LivingDoc.Dtos;
using System.Collections.Generic;

namespace LivingDoc.CLI.Services
{
    public interface IStepInformationCollector
    {
        List<StepInformation> GetStepInformation(List<FeaturesNode> featureNodes);
    }
}
