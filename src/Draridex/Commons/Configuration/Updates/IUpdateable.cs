namespace Draridex.Commons.Configuration.Updates
{
    /// <summary>
    ///   A store whose documents are brought to the current version on load.
    /// </summary>
    public interface IUpdateable
    {
        void SetCurrentVersion(int version);

        void SetDefaultVersion(int version);

        void AddUpdater(int from, int to, IUpdater updater);
    }
}
