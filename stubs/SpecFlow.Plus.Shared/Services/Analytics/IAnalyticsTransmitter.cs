// Stand-in for the closed analytics library: see the README.
using System.Threading.Tasks;

namespace SpecFlow.Plus.Shared.Services.Analytics
{
    public interface IAnalyticsTransmitter
    {
        Task TransmitRuntimeEvent(GenericEvent runtimeEvent);
    }
}
