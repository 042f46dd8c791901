using System.Collections.Generic;
using Html.Engine.Domain.Core;

namespace Html.Engine.Domain.Tables
{
    /// <summary>
    /// A table; its cells are also its children, so a walk over the page reaches their content.
    /// </summary>
    public sealed class Table : Element
    {
        /// <summary>
        /// Rows are not children of the table; only their cells are.
        /// </summary>
        private readonly List<Row> rows = new List<Row>();

        public Length Border { get; internal set; }
        public string Backcolor { get; internal set; }
        public Length CellPadding { get; internal set; }
        public Length CellSpacing { get; internal set; }
        public string Summary { get; internal set; }
        public TableFrameType Frame { get; internal set; }
        public TableRulesType Rules { get; internal set; }
        public TableAlignment Align { get; internal set; }
        public Length Height { get; internal set; }
        public Length Width { get; internal set; }
        public string Caption { get; internal set; }

        public override ElementType Type
        {
            get { return ElementType.Table; }
        }

        public Row[] GetRows()
        {
            // A copy; changing it does not change the table.
            return rows.ToArray();
        }

        internal Row AddRow()
        {
            var row = new Row();
            rows.Add(row);
            return row;
        }

        public Cell[] GetCells(Row row)
        {
            // A copy of the row's cells.
            return row.Cells.ToArray();
        }

        /// <summary>
        /// Adds the cell to the row's list and as a child of the table, in that order.
        /// </summary>
        internal Cell AddCell(Row row)
        {
            var cell = new Cell();
            row.Cells.Add(cell);
            AddChild(cell);
            return cell;
        }
    }
}
