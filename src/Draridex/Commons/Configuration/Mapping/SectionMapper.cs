/*
 * Binds a configuration section class to XML. The constructor loads TSection's embedded mapping
 * document, turns its Property elements into a PropertyMap tree, and keeps that tree for the
 * mapper's lifetime. Load and Save then walk the top-level maps: for each, they find the TSection
 * field with the map's name and let a serializer chosen by the field's type read or write it
 * against the given data element, starting at path index 0.
 */
namespace Draridex.Commons.Configuration.Mapping
{
    #region Using Directives

    using Draridex.Commons.Extensions;

    using System;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;

    #endregion

    /// <summary>
    ///   The section mapper.
    /// </summary>
    public sealed class SectionMapper<TSection> where TSection : class, IConfigurationSection
    {
        #region Fields

        private readonly XDocument mapper;

        private readonly PropertyMap[] properties;

        private readonly DataSerializerFactory factory;

        #endregion

        #region Constructors and Destructors

        public SectionMapper()
        {
            this.mapper = GetDocument(typeof(TSection));
            this.properties = GetProperties(this.mapper.Root);
            this.factory = new DataSerializerFactory();
        }

        #endregion

        #region Public Methods and Operators

        public void Load(TSection instance, XElement data)
        {
            foreach (var map in this.properties)
            {
                // Fields are matched by name, whether public or not.
                var field = typeof(TSection).GetField(map.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                var reader = this.factory.CreateReaderFor(field.FieldType);

                // The serializer's result is stored as it comes, so a missing element or attribute
                // hands null to SetValue, or an empty list for list fields.
                var value = reader.Read(data, map, 0);
                field.SetValue(instance, value);
            }
        }

        public void Save(TSection instance, XElement data)
        {
            foreach (var map in this.properties)
            {
                var field = typeof(TSection).GetField(map.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                var writer = this.factory.CreateReaderFor(field.FieldType);

                var value = field.GetValue(instance);
                writer.Write(data, map, 0, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The resource name is the type's namespace, a dot, its simple name and ".xml"; for
        /// example, a type Sample.Config.MailSection needs "Sample.Config.MailSection.xml".
        /// ReadStringToEnd closes the resource stream.
        /// </summary>
        private static XDocument GetDocument(Type type)
        {
            var assembly = type.Assembly;
            var resource = type.Namespace + "." + type.Name + ".xml";
            var content = assembly.GetManifestResourceStream(resource).ReadStringToEnd();
            return XDocument.Parse(content, LoadOptions.PreserveWhitespace);
        }

        /// <summary>
        /// Each Property element carries name and path attributes. Only direct Property children
        /// are read at each level, and nested ones become child maps through recursion, so the tree
        /// mirrors the nesting under the document root.
        /// </summary>
        private static PropertyMap[] GetProperties(XElement element)
        {
            var maps = (from property in element.Elements("Property")
                        let name = property.Attribute("name").Value
                        let path = property.Attribute("path").Value
                        select
                            new
                                {
                                    Property = new PropertyMap(name, path),
                                    Children = GetProperties(property)
                                }).ToArray();

            foreach (var map in maps)
            {
                foreach (var child in map.Children)
                {
                    map.Property.AddChild(child);
                }
            }

            return maps.Select(x => x.Property).ToArray();
        }

        #endregion
    }
}
