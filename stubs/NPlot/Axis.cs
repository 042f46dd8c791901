// Stands in for NPlot.Axis (the NPlot charting library, not on NuGet): the members the speed chart
// uses. PlotSurface2D draws it through ZedGraph.
namespace NPlot
{
    public class Axis
    {
        public string Label { get; set; }

        public bool HideTickText { get; set; }

        public double WorldMin { get; set; }

        public double WorldMax { get; set; }

        /// <summary>Composite format of the tick labels, e.g. "{0} kB/s".</summary>
        public string NumberFormat { get; set; }
    }
}
