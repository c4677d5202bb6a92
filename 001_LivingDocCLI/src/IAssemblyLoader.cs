/*
 * Abstracts loading a reflection Assembly from a file path, so implementations can be swapped.
 */
using System.Reflection;

namespace LivingDoc.CLI
{
    public interface IAssemblyLoader
    {
        Assembly Load(string path);
    }
}
