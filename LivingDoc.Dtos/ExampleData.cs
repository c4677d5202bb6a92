/*
 * One Examples block of a scenario outline; Table starts with an empty header and no rows, so it
 * is not null until reassigned.
 */
using System.Collections.Generic;

namespace LivingDoc.Dtos
{
    public class ExampleData
    {
        public string Keyword { get; set; }
        public string Description { get; set; }
        public List<string> Tags { get; set; }
        public string Title { get; set; }
        public string TitleHash { get; set; }
        public TableData Table { get; set; } = new TableData();
    }
}
