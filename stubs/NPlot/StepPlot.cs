// Stands in for NPlot.StepPlot (the NPlot charting library, not on NuGet): the members the speed chart
// uses. PlotSurface2D draws it as a ZedGraph step curve.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace NPlot
{
    public class StepPlot
    {
        public Pen Pen { get; set; }

        /// <summary>Any sequence of numbers; null stands for 0, 1, 2, ...</summary>
        public object AbscissaData { get; set; }

        /// <summary>Any sequence of numbers.</summary>
        public object OrdinateData { get; set; }

        internal List<double> Ordinates
        {
            get { return Numbers(OrdinateData); }
        }

        internal List<double> Abscissas
        {
            get { return AbscissaData == null ? Ordinates.Select((y, i) => (double) i).ToList() : Numbers(AbscissaData); }
        }

        private static List<double> Numbers(object data)
        {
            IEnumerable values = data as IEnumerable;
            return values == null ? new List<double>() : values.Cast<object>().Select(Convert.ToDouble).ToList();
        }
    }
}
