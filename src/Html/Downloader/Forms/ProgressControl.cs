using System.Drawing;
using System.Windows.Forms;

namespace Html.Downloader.Forms
{
    /// <summary>
    /// Draws a progress map: each cell is a part of the file, filled when that part is done.
    /// </summary>
    public sealed class ProgressControl : Control
    {
        private bool[] map = new bool[0];

        public ProgressControl()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public void SetData(bool[] map)
        {
            this.map = map;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var width = ClientSize.Width;
            for (var i = 0; i < map.Length; i++)
            {
                if (!map[i])
                    continue;
                // Cell i spans [i*w/n, (i+1)*w/n), so the cells cover the width without gaps.
                var left = i * width / map.Length;
                var right = (i + 1) * width / map.Length;
                e.Graphics.FillRectangle(SystemBrushes.Highlight, left, 0, right - left, ClientSize.Height);
            }
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, width - 1, ClientSize.Height - 1);
        }
    }
}
