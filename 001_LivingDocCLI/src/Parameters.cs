/*
 * Holds the parsed command-line values for one run. ArgumentResolver.Handle rewrites the path
 * properties into absolute, glob-resolved paths before ReportGenerator and the writers read them.
 */
using System.Collections.Generic;

namespace LivingDoc.CLI
{
    public class Parameters
    {
        /// <summary>
        /// Appended to Output when it names an existing directory: the HTML name for HTML output,
        /// the JSON name otherwise.
        /// </summary>
        public const string DefaultOutputFileName = "LivingDoc.html";
        public const string DefaultJsonOutputFileName = "FeatureData.json";

        public string FeatureFolder { get; set; }
        public string TestAssembly { get; set; }
        public string FeatureDataJson { get; set; }
        public List<string> TestExecutionJson { get; set; }
        public List<string> BindingAssemblies { get; set; }
        public string ProjectLanguage { get; set; }
        public string Title { get; set; }
        public string ProjectName { get; set; }
        public string WorkItemPrefix { get; set; }
        public string WorkItemUrlTemplate { get; set; }
        public string Output { get; set; }
        public OutPutType OutputType { get; set; }
        public IncludeTestOutput IncludeTestOutput { get; set; }
    }
}
