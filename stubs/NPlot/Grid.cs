// Stands in for NPlot.Grid (the NPlot charting library, not on NuGet): the members the speed chart
// uses. PlotSurface2D draws it as ZedGraph major grid lines.
using System.Drawing;

namespace NPlot
{
    public class Grid
    {
        public enum GridType
        {
            None,
            Coarse
        }

        public GridType VerticalGridType { get; set; }

        public GridType HorizontalGridType { get; set; }

        public Pen MajorGridPen { get; set; }
    }
}
