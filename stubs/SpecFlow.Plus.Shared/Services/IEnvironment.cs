// Stand-in for the closed analytics library: see the README. No member of it is called.
namespace SpecFlow.Plus.Shared.Services
{
    public interface IEnvironment
    {
    }
}
