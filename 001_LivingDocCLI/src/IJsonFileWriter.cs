/*
 * Contract for writing a Report to a given output path.
 */
using LivingDoc.Dtos;

namespace LivingDoc.CLI
{
    public interface IJsonFileWriter
    {
        void Write(Report report, string outputPath);
    }
}
