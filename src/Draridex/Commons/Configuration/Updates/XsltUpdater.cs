/*
 * An IUpdater that rewrites a configuration document with an XSLT stylesheet, given either as a
 * stream to compile or as an already compiled transform.
 */
namespace Draridex.Commons.Configuration.Updates
{
    #region Using Directives

    using System.IO;
    using System.Xml;
    using System.Xml.Xsl;

    #endregion

    /// <summary>
    ///   The xslt updater.
    /// </summary>
    public sealed class XsltUpdater : IUpdater
    {
        #region Fields

        private readonly XslCompiledTransform transformation;

        #endregion

        #region Constructors and Destructors

        public XsltUpdater(Stream transformation)
        {
            this.transformation = new XslCompiledTransform();
            // Script blocks in the stylesheet are enabled, and no resolver is passed for the
            // stylesheet's imports and includes.
            this.transformation.Load(
                XmlReader.Create(transformation, new XmlReaderSettings { CloseInput = true }),
                new XsltSettings { EnableScript = true },
                null);

            // The stylesheet stream is disposed here, so the caller hands it over.
            transformation.Dispose();
        }

        public XsltUpdater(XslCompiledTransform transformation)
        {
            this.transformation = transformation;
        }

        #endregion

        #region Public Methods and Operators

        public Stream Update(Stream source)
        {
            var destination = new MemoryStream();
            using (var reader = XmlReader.Create(source))
            {
                // XmlWriter.Create leaves the MemoryStream open when the writer is disposed, so it
                // can still be rewound and returned.
                using (var writer = XmlWriter.Create(destination))
                {
                    this.transformation.Transform(reader, writer);
                    writer.Flush();
                }
            }

            destination.Seek(0, SeekOrigin.Begin);

            // The source is closed after the transform, and the caller owns the returned stream
            // instead.
            source.Close();
            source.Dispose();

            return destination;
        }

        #endregion
    }
}
