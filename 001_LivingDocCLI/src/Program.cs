/*
 * Entry point. It prints the runtime description, builds the dependency container, resolves
 * ArgumentResolver and runs it with the current directory as the working folder; its return value
 * becomes the process exit code.
 */
using System;
using System.CommandLine;
using System.CommandLine.IO;
using System.IO;
using System.Runtime.InteropServices;
using LivingDoc.CLI.Services;
using Microsoft.Extensions.DependencyInjection;

namespace LivingDoc.CLI
{
    public class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine("Framework: " + RuntimeInformation.FrameworkDescription);
            // Scoped services are resolved directly from the root provider here, so every service
            // lives for the whole run of the program.
            return BuildServiceProvider().GetRequiredService<ArgumentResolver>().Resolve(Directory.GetCurrentDirectory(), args);
        }

        /// <summary>
        /// Registers the argument resolver, the report and output generators, and the services
        /// behind step definition analysis and test execution merging. Each registration is scoped,
        /// and each interface maps to one implementation.
        /// </summary>
        public static ServiceProvider BuildServiceProvider()
         {
            return new ServiceCollection()
                .AddScoped<ArgumentResolver>()
                .AddScoped<IConsole, SystemConsole>()
                .AddScoped<IReportGenerator, ReportGenerator>()
                .AddScoped<IAssemblyLoader, AssemblyLoader>()
                .AddScoped<IHtmlGenerator, HtmlGenerator>()
                .AddScoped<IJsonFileWriter, JsonFileWriter>()
                .AddScoped<IReportReader, ReportReader>()
                .AddScoped<IUnusedStepDefinitionsService, UnusedStepDefinitionsService>()
                .AddScoped<ITestExecutionJsonFilesMerger, TestExecutionJsonFilesMerger>()
                .AddScoped<IStepInformationCollector, StepInformationCollector>()
                .AddScoped<IBindingCollector, BindingCollector>()
                .AddScoped<IUnusedStepDefinitionCollector, UnusedStepDefinitionCollector>()
                .BuildServiceProvider();
        }
    }
}
