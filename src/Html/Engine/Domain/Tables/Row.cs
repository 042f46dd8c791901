using System.Collections.Generic;

namespace Html.Engine.Domain.Tables
{
    /// <summary>
    /// A row of a table; Table.GetCells gives its cells.
    /// </summary>
    public sealed class Row
    {
        internal readonly List<Cell> Cells = new List<Cell>();
    }
}
