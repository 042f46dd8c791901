/*
 * Fetches a Stylesheet from a Link location.
 */
using Html.Engine.Domain.Core;

namespace Html.Engine.Domain.Styling
{
    public interface IExternalStylesheetRetriever
    {
        Stylesheet RequestExternalStylesheet(Link location);
    }
}
