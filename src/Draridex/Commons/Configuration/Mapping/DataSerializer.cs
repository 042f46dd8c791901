/*
 * Base class for the mapping serializers. Each instance is bound to one CLR type and moves values
 * of that type between an object and an XML element, following a PropertyMap path.
 */
namespace Draridex.Commons.Configuration.Mapping
{
    #region Using Directives

    using System;
    using System.Xml.Linq;

    #endregion

    /// <summary>
    ///   The data serializer.
    /// </summary>
    internal abstract class DataSerializer
    {
        #region Fields

        protected readonly Type target;

        #endregion

        #region Constructors and Destructors

        protected DataSerializer(Type target)
        {
            this.target = target;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// start is the index of the first path segment still to be followed, so a nested
        /// serializer can resume a path that another serializer began.
        /// </summary>
        public abstract object Read(XElement element, PropertyMap map, int start);

        public abstract void Write(XElement element, PropertyMap map, int start, object value);

        #endregion
    }
}
