/*
 * Loads test assemblies and turns each step-definition attribute, on the methods of types marked
 * with BindingAttribute, into a BindingInfo that holds an anchored regex, step types, method and
 * scopes. GetBindings calls CollectBindings once per path. CollectBindings stores the path and the
 * loaded assembly in the two fields. BuildBindingsFromAssembly then scans the types,
 * BuildBindingsFromType scans their methods, and CreateBinding builds each entry. Both builders
 * read those shared fields, so CollectBindings must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using LivingDoc.Dtos;
using TechTalk.SpecFlow;
using TechTalk.SpecFlow.Bindings;

namespace LivingDoc.CLI.Services
{
    public class BindingCollector : MarshalByRefObject, IBindingCollector
    {
        private string _assemblyFilePath;
        /// <summary>
        /// Null until CollectBindings has loaded an assembly; each call replaces it.
        /// </summary>
        private Assembly _assembly;

        public List<BindingInfo> GetBindings(List<string> testAssemblyPaths)
        {
            var bindings = new List<BindingInfo>();
            
            // Results are appended in path order, and duplicates are not removed.
            foreach (var testAssemblyPath in testAssemblyPaths)
            {
                var assemblyBindings = CollectBindings(testAssemblyPath);
                bindings.AddRange(assemblyBindings);
            }
            
            return bindings;
          
        }

        public List<BindingInfo> CollectBindings(string assemblyPath)
        {
            _assemblyFilePath = assemblyPath;
            _assembly = Assembly.LoadFrom(assemblyPath);
            var bindings = new List<BindingInfo>();
            BuildBindingsFromAssembly(bindings);
            // An assembly without bindings is not an error: it prints a warning and returns an
            // empty list.
            if(bindings.Count == 0)
            {
                ColoredConsole.WriteWarningLine($"No bindings found in assembly '{assemblyPath}'");
            }
            
            return bindings;
        }


        public static string GetBindingType(Attribute scenarioStepAttr)
        {
            var type = scenarioStepAttr.GetType().Name;
            // Removes the last nine characters, the length of "Attribute", so GivenAttribute
            // becomes "Given"; the suffix is not checked first.
            return type.Remove(type.Length - "Attribute".Length);
        }

        private void CreateBinding(MethodInfo method, Attribute scenarioStepAttr, List<BindingInfo> bindings)
        {
            var regexString = scenarioStepAttr.GetProperty<string>("Regex");
            var regex = new Regex("^" + regexString + "$", RegexOptions.Compiled | RegexOptions.CultureInvariant);
            var stepDefinitionTypes = scenarioStepAttr.GetProperty<StepDefinitionType[]>("Types");
            var parameters = method.GetParameters();
            var bindingInfo = new BindingInfo
            {
                StepDefinitionAttributeName = GetBindingType(scenarioStepAttr),
                StepDefinitionTypes = stepDefinitionTypes.Select(s => s.ToString()).ToList(),
                AssemblyFilePath = _assemblyFilePath,
                Regex = regex,
                RegexString = regexString,
                ReflectedType = method.ReflectedType,
                MethodName = method.Name,
                Parameters = parameters
            };
            
            // Method-level scopes are added before class-level ones, and
            // UnusedStepDefinitionCollector tries them in this order.
            var scopeAttributes = Attribute.GetCustomAttributes(method, typeof(ScopeAttribute));
            var methodScopeInfos = CreateScopeInfo(scopeAttributes, ScopeLevelType.Method); 
            bindingInfo.ScopeInfo.AddRange(methodScopeInfos);

            if (method.DeclaringType != null)
            {
                // Scopes come from the declaring type, while ReflectedType above records the type
                // through which the method was found.
                var typeScopeAttributes = Attribute.GetCustomAttributes(method.DeclaringType, typeof(ScopeAttribute));
                var typeScopeInfos = CreateScopeInfo(typeScopeAttributes, ScopeLevelType.Class);
                bindingInfo.ScopeInfo.AddRange(typeScopeInfos);
            }
            
            bindings.Add(bindingInfo);
        }

        /// <summary>
        /// Builds one ScopeInfo per attribute, reading Tag, Scenario and Feature by property name;
        /// an empty array gives an empty list.
        /// </summary>
        public List<ScopeInfo> CreateScopeInfo(Attribute[] scopeAttributes, ScopeLevelType scopeLevelType)
        {
            var scopeInfos = new List<ScopeInfo>();
            foreach (var scope in scopeAttributes)
            {
                var tag = scope.GetProperty<string>("Tag");
                var scenarioTitle = scope.GetProperty<string>("Scenario");
                var featureTitle = scope.GetProperty<string>("Feature");
                var scopeInfo = new ScopeInfo
                {
                    FeatureTitle = featureTitle,
                    ScenarioTitle = scenarioTitle,
                    Tag = tag,
                    ScopeLevelType = scopeLevelType
                };
                scopeInfos.Add(scopeInfo);
            }

            return scopeInfos;
        }

        private void BuildBindingsFromType(Type type, List<BindingInfo> bindings)
        {
            var methods = type.GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            foreach (var method in methods)
            {
                var attrs = Attribute.GetCustomAttributes(method, typeof(StepDefinitionBaseAttribute));
                // A method with several step attributes yields one BindingInfo per attribute.
                foreach (var attr in attrs)
                {
                    CreateBinding(method, attr, bindings);
                }
            }
        }

        public void BuildBindingsFromAssembly(List<BindingInfo> bindings)
        {
            var bindingTypes = _assembly.GetLoadableTypes();
            
            foreach (var type in bindingTypes)
            {
                Attribute attribute = null;

                // When a type's attributes cannot be read, the error is printed as a warning and
                // that type is skipped, so the remaining types are still scanned.
                try
                {
                    attribute = Attribute.GetCustomAttribute(type, typeof(BindingAttribute));
                }
                catch(Exception e)
                {
                    ColoredConsole.WriteWarningLine(e.Message);
                }

                if (attribute != null)
                {
                    BuildBindingsFromType(type, bindings);
                }
            }
        }
    }
}
