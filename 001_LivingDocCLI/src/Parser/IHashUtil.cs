/*
 * Contract that turns a text into its MD5 hash as a string.
 */
namespace LivingDoc.CLI.Parser
{
    public interface IHashUtil
    {
        string MD5Hash(string text);
    }
}
