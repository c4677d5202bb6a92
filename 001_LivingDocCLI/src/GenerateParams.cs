/*
 * Plain settings holder for a generation run: JSON input file, work item prefix and URL template,
 * output location, title.
 */
using System.IO;

namespace LivingDoc.CLI
{
    public class GenerateParams
    {
        public const string DefaultOutputFileName = "LivingDoc.html";

        public FileInfo JSONLocation { get; set; }

        public string WorkItemPrefix { get; set; }

        public string WorkItemUrlTemplate { get; set; }

        /// <summary>
        /// FileSystemInfo lets this hold either a FileInfo or a DirectoryInfo.
        /// </summary>
        public FileSystemInfo Output { get; set; }

        public string Title { get; set; }
    }
}
