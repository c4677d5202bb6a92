/*
 * Holds one embedded feature file: owning assembly, dotted resource path and text, plus folder
 * segments and file name, which the constructor leaves unset for later filling.
 */
namespace LivingDoc.SpecFlowPlugin
{
    public class FeatureFileResource
    {
        public FeatureFileResource(string assemblyName, string fileNameWithFolders, string content)
        {
            AssemblyName = assemblyName;
            FileNameWithFolders = fileNameWithFolders;
            Content = content;
        }

        public string AssemblyName { get; set; }

        public string FileNameWithFolders { get; set; }

        public string[] Folders { get; set; }

        public string FileName { get; set; }

        public string Content { get; set; }
    }
}
