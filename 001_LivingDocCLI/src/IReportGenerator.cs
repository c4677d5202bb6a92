/*
 * Contract that builds a Report from a GeneratorSource kind and Parameters.
 */
using LivingDoc.Dtos;

namespace LivingDoc.CLI
{
    public interface IReportGenerator
    {
        Report Generate(GeneratorSource source, Parameters parameters);
    }
}
