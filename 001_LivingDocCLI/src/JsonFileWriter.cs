/*
 * Serializes the report to JSON and writes it to the given path as UTF-8 without a byte order
 * mark, then prints a success line. This is the writer for the JSON output type.
 */
using System.IO;
using System.Text;
using LivingDoc.Dtos;
using SpecFlow.Internal.Json;

namespace LivingDoc.CLI
{
    public class JsonFileWriter : IJsonFileWriter
    {
        public void Write(Report report, string outputPath)
        {
            var json = JSONWriter.ToJson(report, new JsonSerializerSettings(false, false));
            File.WriteAllText(outputPath, json, new UTF8Encoding(false));

            ColoredConsole.WriteInfoLine(outputPath + " was successfully generated.");
        }
    }
}
