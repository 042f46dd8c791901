using System;
using Html.Engine.Domain.Core;

namespace Html.Engine.Domain.Styling
{
    /// <summary>
    /// A handler loads the stylesheet at Location and hands it back with SetResult.
    /// </summary>
    public sealed class ExternalStylesheetRequestEventArgs : EventArgs
    {
        private Stylesheet result;

        public ExternalStylesheetRequestEventArgs(Link location)
        {
            Location = location;
        }

        public Link Location { get; private set; }

        public Stylesheet GetResult()
        {
            return result;
        }

        public void SetResult(Stylesheet stylesheet)
        {
            result = stylesheet;
        }
    }
}
