/*
 * Reads the integer version attribute from the root of an XML stream. When the root has none it
 * returns null, which VersionGraph treats as the default version; non-numeric text makes int.Parse
 * throw FormatException.
 */
namespace Draridex.Commons.Configuration.Updates
{
    #region Using Directives

    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    #endregion

    /// <summary>
    ///   The xml version reader.
    /// </summary>
    public sealed class XmlVersionReader : IVersionReader
    {
        #region Public Methods and Operators

        public int? GetVersion(Stream stream)
        {
            // XmlReader.Create leaves CloseInput false by default, so disposing the reader keeps
            // the stream open for the rewind in VersionUpdater.
            using (var reader = XmlReader.Create(stream))
            {
                var document = XDocument.Load(reader);
                var versions = from attribute in document.Root.Attributes("version") select (int?)int.Parse(attribute.Value);
                return versions.FirstOrDefault();
            }
        }

        #endregion
    }
}
