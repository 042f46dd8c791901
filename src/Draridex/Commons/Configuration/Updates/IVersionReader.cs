namespace Draridex.Commons.Configuration.Updates
{
    #region Using Directives

    using System.IO;

    #endregion

    /// <summary>
    ///   Reads the version a document was stored in.
    /// </summary>
    public interface IVersionReader
    {
        int? GetVersion(Stream stream);
    }
}
