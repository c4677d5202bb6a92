/*
 * Carries one feature file's text and where it came from; Folders starts empty so callers can read
 * its length without a null check.
 */
namespace LivingDoc.CLI.Parser
{
    public class FeatureFile
    {
        public FeatureFile(string content)
        {
            Content = content;
            Folders = new string[0];
        }

        public string[] Folders { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string RepositoryRootRelativePath { get; set; }
        public string Content { get; set; }
    }
}
