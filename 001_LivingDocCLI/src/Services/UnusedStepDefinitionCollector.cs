/*
 * Finds step definitions that no step uses. Each binding with a regex is tested against every step
 * for keyword, whole-text regex and scope. For each step, only the matching bindings with the
 * highest scope count are marked used, and the rest of the regex bindings are returned.
 */
using System.Collections.Generic;
using System.Linq;
using LivingDoc.Dtos;
using TechTalk.SpecFlow.Bindings;

namespace LivingDoc.CLI.Services
{
    public class UnusedStepDefinitionCollector : IUnusedStepDefinitionCollector
    {
        public List<BindingInfo> CollectUnusedStepDefinitions(List<BindingInfo> allBindings, List<StepInformation> stepInformation)
        {
            // Keyed by StepInformation instance; that class has no equality override, so identical
            // steps are separate keys.
            var usedBindings = new Dictionary<StepInformation, List<(BindingInfo binding, int numberOfScopes)>>();
            var usedBindingsInfo = new List<BindingInfo>();
            
            // Bindings without a regex are left out of both the matching and the result, so they
            // are never reported as unused.
            var bindingsWithRegex = allBindings.Where(b => b.Regex != null).ToList();
            foreach (var bindingInfo in bindingsWithRegex)
            {
                foreach (var stepInfo in stepInformation)
                {
                    if (StepKeyWordIsMatching(bindingInfo, stepInfo) && RegexIsMatching(bindingInfo, stepInfo) && ScopeIsMatching(bindingInfo, stepInfo, out var numberOfScopes))
                    {
                        if (!usedBindings.ContainsKey(stepInfo))
                        {
                            usedBindings.Add(stepInfo, new List<(BindingInfo binding, int numberOfScopes)>());
                        }
                        usedBindings[stepInfo].Add((bindingInfo, numberOfScopes));
                    }
                }
            }

            foreach (var usedBinding in usedBindings.Values)
            {
                // Example: if a step matches one binding scored 0 and another scored 1, only the
                // second is marked used, and the first is returned unless another step picks it.
                var mostAccurateBindings = usedBinding.Where(u =>
                    u.numberOfScopes == usedBinding.Max(m => m.numberOfScopes));
                usedBindingsInfo.AddRange(mostAccurateBindings.Select(c => c.binding));
            }

            var usedBindingsList = usedBindingsInfo.Distinct();
            return bindingsWithRegex.Except(usedBindingsList).ToList();
        }
        
        private bool StepKeyWordIsMatching(BindingInfo bindingInfo, StepInformation stepInfo)
        {
            // Compares the step keyword with the binding's step type names as exact strings.
            return bindingInfo.StepDefinitionTypes.Contains(stepInfo.StepKeyword);
        }

        private bool RegexIsMatching(BindingInfo bindingInfo, StepInformation stepInfo)
        {
            return bindingInfo.Regex.IsMatch(stepInfo.StepText);
        }

        private bool ScopeIsMatching(BindingInfo bindingInfo, StepInformation stepInfo, out int numberOfScopes)
        {
            numberOfScopes = 0;
            // An unscoped binding matches any step with a score of 0.
            if (!bindingInfo.ScopeInfo.Any())
            {
                return true;
            }
           
            // Scopes are tried in stored order, with method scopes first, and the first match sets
            // the score; on no match, false makes the score irrelevant.
            foreach (var scopeInfo in bindingInfo.ScopeInfo)
            {
                var bindingScope = new BindingScope(scopeInfo.Tag, scopeInfo.FeatureTitle, scopeInfo.ScenarioTitle);
                var stepContext = new StepContext(stepInfo.FeatureTitle, stepInfo.ScenarioTitle, stepInfo.Tags, null);

                if (bindingScope.Match(stepContext, out numberOfScopes))
                { 
                    return true;
                }
            }

            return false;
        }
    }
}
