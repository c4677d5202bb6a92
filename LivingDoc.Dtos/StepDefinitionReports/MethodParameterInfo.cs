/*
 * A step definition parameter's name and type, both as strings.
 */
namespace LivingDoc.Dtos.StepDefinitionReports
{
    public class MethodParameterInfo
    {
        public string Name { get; set; }
        public string Type { get; set; }
    }
}
