/*
 * Draws the download and upload speeds of the last three minutes as two step lines: green for
 * download, red for upload. The data comes from a history browser, in one-second buckets.
 * `Initialize` must be called before the control becomes visible, because `Update` reads the
 * browser and the tags it stores.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Html.Downloader.Engine;
using Draridex.Commons.Downloader.History;
using Draridex.Commons.Extensions;
using NPlot;


namespace Html.Downloader.Forms
{
    public partial class SpeedRateControl : UserControl
    {
        private Grid grid;
        private StepPlot darea;
        private StepPlot uarea;
        private HistoryTag[] tags;
        private IHistoryBrowser browser;

        public SpeedRateControl()
        {
            InitializeComponent();
            this.InitializeChart();
        }

        /// <summary>
        /// Each Guid becomes a `HistoryTag` that filters the history queries. Passing no Guids
        /// gives an empty tag array.
        /// </summary>
        public void Initialize(IHistoryBrowser browser, params Guid[] tags)
        {
            this.browser = browser;
            this.tags = tags.Select(x => new HistoryTag(x)).ToArray();
        }

        public void Update()
        {
            // A hidden control skips the history queries. `OnVisibleChanged` catches up when the
            // control is shown again.
            if (!this.Visible)
            {
                return;
            }

            DateTime end = DateTime.Now;
            // Three minutes at one-second buckets gives 180 points, which matches `Take(180)` and
            // the 0..179 abscissa.
            DateTime start = end.AddMinutes(-3);
            var downloads = this.browser.Get(Constants.DownloadHistoryLineId, start, end, tags);
            // Each bucket sums the values recorded in its second, then divides by 1024 to fit the
            // kB/s axis; for example, 51200 in one second plots as 50.
            var downlog = downloads.Group(start, end, TimeSpan.FromSeconds(1), x => true, x => x.Sum(i => i)).Select(x => x.Value / 1024).Take(180).ToList();
            var uploads = this.browser.Get(Constants.UploadHistoryLineId, start, end, tags);
            var uplog = uploads.Group(start, end, TimeSpan.FromSeconds(1), x => true, x => x.Sum(i => i)).Select(x => x.Value / 1024).Take(180).ToList();
            // `Max` would throw on empty lists, so the axis is only rescaled when there is data.
            if (downlog.Concat(uplog).Any())
            {
                if (ucPlot.YAxis1 != null)
                {
                    // The top of the axis is 10% above the highest point, but never below 25. A
                    // peak of 100 gives 110, while a peak of 10 keeps 25.
                    ucPlot.YAxis1.WorldMax = Math.Max(25, downlog.Concat(uplog).Max() * 1.1);
                }
            }
            this.darea.OrdinateData = downlog;
            this.uarea.OrdinateData = uplog;
            this.ucPlot.Refresh();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            this.Update();
        }

        private void InitializeChart()
        {
            grid = new Grid();
            grid.VerticalGridType = Grid.GridType.None;
            grid.HorizontalGridType = Grid.GridType.Coarse;
            grid.MajorGridPen = new Pen(Color.LightGray, 1.0f);
            this.darea = new StepPlot();
            this.darea.Pen = new Pen(Color.Green, 1.0f);
            // The X values are bucket indices rather than times, which is why the tick text is
            // hidden below.
            this.darea.AbscissaData = Enumerable.Range(0, 180).ToList();
            this.uarea = new StepPlot();
            this.uarea.Pen = new Pen(Color.Red, 1.0f);
            this.uarea.AbscissaData = Enumerable.Range(0, 180).ToList();
            ucPlot.Add(grid);
            ucPlot.Add(darea);
            ucPlot.Add(uarea);
            ucPlot.XAxis1.Label = "Time";
            ucPlot.XAxis1.HideTickText = true;
            ucPlot.YAxis1.Label = "Speed";
            ucPlot.YAxis1.WorldMax = 25;
            ucPlot.YAxis1.WorldMin = 0;
            ucPlot.YAxis1.NumberFormat = "{0} kB/s";
        }
    }
}
