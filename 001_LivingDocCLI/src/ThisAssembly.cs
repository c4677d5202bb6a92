/// <summary>
/// Holds compile-time string constants for this assembly's name, title, root namespace, build
/// configuration and three version forms; const values are copied into calling code when it is
/// compiled.
/// </summary>
internal static class ThisAssembly
{
    internal const string AssemblyVersion = "3.9.0.0";
    internal const string AssemblyFileVersion = "3.9.50.51264";
    internal const string AssemblyInformationalVersion = "3.9.50+g40c80f725f";
    internal const string AssemblyName = "LivingDoc.CLI";
    internal const string AssemblyTitle = "LivingDoc.CLI";
    internal const string AssemblyConfiguration = "Release";
    internal const string RootNamespace = "LivingDoc.CLI";
}
