namespace Html.Engine.Domain.Core
{
    /// <summary>
    /// A resource whose response is read as a page.
    /// </summary>
    public interface ISubmittable : IResourceable
    {
    }
}
