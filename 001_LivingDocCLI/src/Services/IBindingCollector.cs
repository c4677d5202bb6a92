/*
 * Contract collecting BindingInfo entries from a list of test assembly paths.
 */
using System.Collections.Generic;
using LivingDoc.Dtos;

namespace LivingDoc.CLI.Services
{
    public interface IBindingCollector
    {
        List<BindingInfo> GetBindings(List<string> testAssemblyPaths);
    }
}
