// Stand-in for the closed analytics library: see the README.
namespace SpecFlow.Plus.Shared.Services.Analytics
{
    public class AppInsightsConfiguration
    {
        public string InstrumentationKey { get; set; }
    }
}
