/*
 * Reads a public instance property by name and casts it to T; a missing property throws.
 */
namespace LivingDoc.CLI.Services
{
    internal static class ReflectionHelperExtensions
    {
        public static T GetProperty<T>(this object source, string propertyName)
        {
            return (T)source.GetType().GetProperty(propertyName).GetValue(source, null);
        }
    }
}
