/*
 * Loads an assembly from a file path with Assembly.LoadFrom, behind IAssemblyLoader.
 */
using System.Reflection;

namespace LivingDoc.CLI
{
    public class AssemblyLoader : IAssemblyLoader
    {
        public Assembly Load(string path)
        {
            return Assembly.LoadFrom(path);
        }
    }
}
