/*
 * Contract for rendering a Report, with Parameters, into standalone HTML output.
 */
using LivingDoc.Dtos;

namespace LivingDoc.CLI
{
    public interface IHtmlGenerator
    {
        void CreateStandaloneHtml(Report data, Parameters parameters);
    }
}
