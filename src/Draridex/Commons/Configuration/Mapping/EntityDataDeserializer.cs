/*
 * Maps a composite object to a subtree of XML. Read follows the map's path down to the object's
 * element, then builds the object through a constructor whose arguments come from serializers
 * chosen per parameter type. Write follows the same path, creating elements as needed, then writes
 * each child map from the field of the same name. Read goes through constructor parameters and
 * Write goes through fields, so a child map's Name must match both a parameter name and a field
 * name for a round trip.
 */
namespace Draridex.Commons.Configuration.Mapping
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;

    #endregion

    /// <summary>
    ///   The entity data deserializer.
    /// </summary>
    internal sealed class EntityDataDeserializer : DataSerializer
    {
        #region Constructors and Destructors

        public EntityDataDeserializer(Type target)
            : base(target)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override object Read(XElement element, PropertyMap map, int start)
        {
            // Only element segments can lead to an entity. An attribute or '*' segment throws, and
            // a missing element makes the whole entity null.
            foreach (var x in map.GetPath().Skip(start))
            {
                if (x.IsElement())
                {
                    element = element.Element(x.Value);
                }

                if (x.IsAttribute())
                {
                    throw new InvalidOperationException();
                }

                if (x.IsVector())
                {
                    throw new InvalidOperationException();
                }

                if (element == null)
                {
                    return null;
                }
            }

            var constructor = this.GetConstructor(map.GetChildren());

            var factory = new DataSerializerFactory();
            // Join keeps the constructor's parameter order and pairs each parameter with the child
            // map of the same name. Each child is read from index 0 against the entity's own
            // element, so child paths are relative to it. Example: for a constructor (string host,
            // int port) with children named host and port, the string and int serializers read
            // under the entity element, and their results are passed in that order.
            var values =
                from e in
                    constructor.GetParameters()
                        .Join(map.GetChildren(), parameter => parameter.Name, child => child.Name, (p, c) => new { p, c
                }
                        )
                let serializer = factory.CreateReaderFor(e.p.ParameterType)
                select serializer.Read(element, e.c, 0);

            return constructor.Invoke(values.ToArray());
        }

        public override void Write(XElement element, PropertyMap map, int start, object value)
        {
            foreach (var x in map.GetPath().Skip(start))
            {
                if (x.IsElement())
                {
                    if (element.Element(x.Value) == null)
                    {
                        element.Add(new XElement(x.Value));
                    }

                    element = element.Element(x.Value);
                }

                if (x.IsAttribute())
                {
                    // An attribute segment ends the write and stores the entity object itself as
                    // the attribute value. LINQ to XML removes the attribute when value is null.
                    element.SetAttributeValue(x.Value, value);
                    return;
                }

                if (x.IsVector())
                {
                    throw new InvalidOperationException();
                }
            }
            var factory = new DataSerializerFactory();
            foreach (var child in map.GetChildren())
            {
                // The field is looked up by the child's Name, whether public or not.
                var field = this.target.GetField(child.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                var serializer = factory.CreateReaderFor(field.FieldType);

                // When value is null, every child is still written with null, so primitive
                // children still create their elements along their paths.
                var input = value != null ? field.GetValue(value) : null;
                serializer.Write(element, child, 0, input);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Picks the first constructor, public or not, whose parameter count equals the number of
        /// child maps; parameter names are not compared here. Example: three child maps select a
        /// three-parameter constructor even if a two-parameter one also exists. First throws
        /// InvalidOperationException when no constructor has that count.
        /// </summary>
        private ConstructorInfo GetConstructor(PropertyMap[] properties)
        {
            var constructors =
                from constructor in
                    this.target.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                where constructor.GetParameters().Count() == properties.Count()
                select constructor;
            return constructors.First();
        }

        #endregion
    }
}
