/*
 * One table row; Cells holds each cell's text in order.
 */
using System.Collections.Generic;

namespace LivingDoc.Dtos
{
    public class TableRowData
    {
        public List<string> Cells { get; set; } = new List<string>();
    }
}
