/*
 * Describes one step definition method found in a binding assembly: its attribute name, step
 * types, pattern, declaring type, method name and parameters, plus any [Scope] restrictions, which
 * start as an empty list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace LivingDoc.Dtos
{
    /// <summary>
    /// A step definition found in a binding assembly.
    /// </summary>
    public class BindingInfo
    {
        public string StepDefinitionAttributeName { get; set; }
        public List<string> StepDefinitionTypes { get; set; }
        public string AssemblyFilePath { get; set; }
        public Regex Regex { get; set; }
        public string RegexString { get; set; }
        public Type ReflectedType { get; set; }
        public string MethodName { get; set; }
        public ParameterInfo[] Parameters { get; set; }
        public List<ScopeInfo> ScopeInfo { get; set; } = new List<ScopeInfo>();

        public string ClassName => ReflectedType?.Name;

        /// <summary>
        /// With no ReflectedType, ClassName is null and FullyQualifiedName is "." followed by the
        /// method name, because concatenating null gives an empty string.
        /// </summary>
        public string FullyQualifiedName => ReflectedType?.FullName + "." + MethodName;
    }
}
