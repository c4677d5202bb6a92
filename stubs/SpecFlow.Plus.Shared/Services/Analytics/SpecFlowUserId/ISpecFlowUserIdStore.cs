// Stand-in for the closed analytics library: see the README.
namespace SpecFlow.Plus.Shared.Services.Analytics.SpecFlowUserId
{
    public interface ISpecFlowUserIdStore
    {
        string GetUserId();
    }
}
