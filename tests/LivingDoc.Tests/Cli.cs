using System;
using System.IO;
using LivingDoc.CLI;
using LivingDoc.Dtos;
using Microsoft.Extensions.DependencyInjection;
using SpecFlow.Internal.Json;
using Xunit;

// The tests redirect the console and set environment variables, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LivingDoc.Tests
{
    /// <summary>
    /// Runs livingdoc as Program joins it, in a temporary working folder, and reads what it wrote.
    /// </summary>
    public class Cli
    {
        public static readonly string SampleAssembly = Path.Combine(AppContext.BaseDirectory, "SampleSpecs.dll");
        public static readonly string SampleFeatures = Path.Combine(AppContext.BaseDirectory, "SampleFeatures");

        public string WorkingFolder { get; } = Directory.CreateTempSubdirectory("livingdoc").FullName;

        public int ExitCode { get; private set; }

        public string Output { get; private set; }

        public Cli Run(params string[] args)
        {
            var output = new StringWriter();
            var (oldOut, oldError) = (Console.Out, Console.Error);
            Console.SetOut(output);
            Console.SetError(output);
            try
            {
                ExitCode = Program.BuildServiceProvider().GetRequiredService<ArgumentResolver>().Resolve(WorkingFolder, args);
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldError);
            }

            Output = output.ToString();
            return this;
        }

        /// <summary>
        /// Writes a file below the working folder and returns its full path.
        /// </summary>
        public string Write(string relativePath, string content)
        {
            var path = Path.Combine(WorkingFolder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        public string Read(string relativePath)
        {
            return File.ReadAllText(Path.Combine(WorkingFolder, relativePath));
        }

        public Report ReadReport(string relativePath = Parameters.DefaultJsonOutputFileName)
        {
            Assert.True(ExitCode == 0, Output);
            return JSONParser.FromJson<Report>(Read(relativePath));
        }
    }
}
