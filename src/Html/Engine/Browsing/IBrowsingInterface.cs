/*
 * Follows a LinkElement and yields the Page it leads to.
 */
using Html.Engine.Domain;
using Html.Engine.Domain.Core;

namespace Html.Engine.Browsing
{
    public interface IBrowsingInterface
    {
        Page Follow(LinkElement target);
    }
}
