/*
 * Lists the types of an assembly even when some of them cannot be loaded. In that case it prints
 * the load error as a warning and returns only the types that did load, with nulls removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace LivingDoc.CLI.Services
{
    public static class AssemblyExtensions
    {
        public static IEnumerable<Type> GetLoadableTypes(this Assembly assembly)
        {
            if (assembly == null) throw new ArgumentNullException(nameof(assembly));
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                ColoredConsole.WriteWarningLine(e.Message);
                // The types array of the exception holds null entries for types that failed to
                // load; those are filtered out. If the array itself is null, the method returns
                // null.
                return e.Types?.Where(t => t != null);
            }
        }
    }
}
