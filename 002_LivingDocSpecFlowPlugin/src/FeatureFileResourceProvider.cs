/*
 * Reads every embedded resource whose name ends in .feature from an assembly and wraps its full
 * text, with the assembly name and relative path, in a FeatureFileResource.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace LivingDoc.SpecFlowPlugin
{
    public interface IFeatureFileResourceProvider
    {
        IEnumerable<FeatureFileResource> GetFeatureFileResources(Assembly assembly);
    }

    public class FeatureFileResourceProvider : IFeatureFileResourceProvider
    {
        public IEnumerable<FeatureFileResource> GetFeatureFileResources(Assembly assembly)
        {
            string assemblyName = assembly.GetName().Name;
            // The assembly name and the dot after it are cut off, e.g.
            // MyTests.Features.Login.feature in assembly MyTests becomes Features.Login.feature;
            // ToList reads every stream once, here.
            return assembly.GetManifestResourceNames()
                .Where(r => r.EndsWith(".feature"))
                .Select(fn =>
                    new FeatureFileResource(assemblyName, fn.Substring(assemblyName.Length + 1), GetContent(assembly, fn)))
                .ToList();
        }

        private string GetContent(Assembly assembly, string resourceIdentifier)
        {
            using(Stream fileStream = assembly.GetManifestResourceStream(resourceIdentifier))
            using(StreamReader streamReader = new StreamReader(fileStream))
            {
                return streamReader.ReadToEnd();
            }
        }
    }
}
