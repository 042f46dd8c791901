namespace Draridex.Commons.Downloader
{
    /// <summary>
    /// Exposes an arbitrary payload attached to an object.
    /// </summary>
    public interface ITagged<T>
    {
        T Tag { get; }
    }
}
