/*
 * A parsed step with its optional multi-line string and data table.
 */
namespace LivingDoc.Dtos
{
    public class StepData
    {
        public string Keyword { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// StepKeyword carries the previous Given, When or Then over to And, But and *, while
        /// Keyword keeps the word as written.
        /// </summary>
        public string StepKeyword { get; set; }
        public string GherkinKeyword { get; set; }
        public string MultiLineString { get; set; }
        public TableData DataTable { get; set; }
    }
}
