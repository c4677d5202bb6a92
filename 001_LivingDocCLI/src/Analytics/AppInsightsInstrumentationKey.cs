/*
 * Holds one settable key string; each new instance starts with a fixed non-empty default.
 */
namespace LivingDoc.CLI.Analytics
{
    public class AppInsightsInstrumentationKey
    {
        public string Key { get; set; } = "YOUR_INSTRUMENTATION_KEY";
    }
}
