/*
 * One [Scope] restriction of a binding, by feature, scenario or tag, at method or class level.
 */
namespace LivingDoc.Dtos
{
    public class ScopeInfo
    {
        public string FeatureTitle { get; set; }
        public string ScenarioTitle { get; set; }
        public string Tag { get; set; }
        public ScopeLevelType ScopeLevelType { get; set; }
    }
}
