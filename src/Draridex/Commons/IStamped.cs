namespace Draridex.Commons {
    /// <summary>
    /// An object carrying a comparable stamp, such as the time it last changed.
    /// </summary>
    public interface IStamped<T> {
        T Stamp { get; }
    }
}
