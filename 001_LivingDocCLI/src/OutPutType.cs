/*
 * Two output formats, HTML and JSON, as enumeration values.
 */
namespace LivingDoc.CLI
{
    public enum OutPutType
    {
        HTML,
        JSON
    }
}
