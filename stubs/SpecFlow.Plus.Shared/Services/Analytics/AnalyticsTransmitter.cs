// Stand-in for the closed analytics library: see the README. There is no telemetry service here,
// so nothing is sent.
using System.Threading.Tasks;

namespace SpecFlow.Plus.Shared.Services.Analytics
{
    public class AnalyticsTransmitter : IAnalyticsTransmitter
    {
        public Task TransmitRuntimeEvent(GenericEvent runtimeEvent)
        {
            return Task.CompletedTask;
        }
    }
}
