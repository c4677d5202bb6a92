namespace LivingDoc.Dtos.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Returns the tag without its leading '@', e.g. "@ui" gives "ui".
        /// </summary>
        public static string RemoveLeadingAt(this string tag)
        {
            return tag.StartsWith("@") ? tag.Substring(1) : tag;
        }
    }
}
