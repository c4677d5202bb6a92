/*
 * Contract that takes all bindings and the collected step information and returns a BindingInfo
 * list of unused definitions.
 */
using System.Collections.Generic;
using LivingDoc.Dtos;

namespace LivingDoc.CLI.Services
{
    public interface IUnusedStepDefinitionCollector
    {
        List<BindingInfo> CollectUnusedStepDefinitions(List<BindingInfo> allBindings,
            List<StepInformation> stepInformation);
    }
}
