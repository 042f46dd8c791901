namespace Draridex.Commons.Configuration.Updates
{
    #region Using Directives

    using System.IO;

    #endregion

    /// <summary>
    ///   Brings a document one step to a newer version.
    /// </summary>
    public interface IUpdater
    {
        Stream Update(Stream source);
    }
}
