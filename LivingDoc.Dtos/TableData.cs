/*
 * A Gherkin table: one header row and the body rows, both created empty.
 */
using System.Collections.Generic;

namespace LivingDoc.Dtos
{
    public class TableData
    {
        public TableRowData Header { get; set; } = new TableRowData();
        public List<TableRowData> TableRows { get; set; } = new List<TableRowData>();
    }
}
