// Stand-in for the closed analytics library: see the README. No telemetry is sent.
using BoDi;
using SpecFlow.Plus.Shared.Services.Analytics;
using SpecFlow.Plus.Shared.Services.Analytics.SpecFlowUserId;

namespace SpecFlow.Plus.Shared
{
    /// <summary>
    /// Creates the container that resolves the analytics transmitter and the user id store.
    /// </summary>
    public static class CommonContainerBuilder
    {
        public static IObjectContainer Create()
        {
            var container = new ObjectContainer();
            container.RegisterTypeAs<AnalyticsTransmitter, IAnalyticsTransmitter>();
            container.RegisterTypeAs<FileSpecFlowUserIdStore, ISpecFlowUserIdStore>();
            return container;
        }
    }
}
