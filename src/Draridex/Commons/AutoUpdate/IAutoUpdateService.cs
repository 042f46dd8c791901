namespace Draridex.Commons.AutoUpdate
{
    /// <summary>
    /// Tells whether a newer version of the program is published.
    /// </summary>
    public interface IAutoUpdateService
    {
        bool IsNewerVersionAvailable();

        string GetNewestVersionInfo();
    }
}
