/*
 * Two-valued switch, All or None, passed to test-execution JSON merging.
 */
namespace LivingDoc.CLI
{
    public enum IncludeTestOutput
    {
        All,
        None
    }
}
