/*
 * Maps an IList field to a run of repeated XML elements. The path is followed element by element
 * until a '*' segment. The segment after it names each item element, and the segments after that
 * are handed, in the same map, to the serializer for the list's first generic argument. Example:
 * path "Servers * Server name" covers every Server element under Servers and takes each item from
 * its name attribute.
 */
namespace Draridex.Commons.Configuration.Mapping
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Linq;
    using System.Xml.Linq;

    #endregion

    /// <summary>
    ///   The list data serializer.
    /// </summary>
    internal sealed class ListDataSerializer : DataSerializer
    {
        #region Constructors and Destructors

        public ListDataSerializer(Type target)
            : base(target)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override object Read(XElement element, PropertyMap map, int start)
        {
            // Activator needs a parameterless constructor on the list type. The list starts empty
            // and is returned even when nothing matches.
            var result = this.GetResultInstance();
            var serializer = this.GetInnerSerializer();

            var path = map.GetPath().Skip(start).ToArray();
            for (var i = 0; i < path.Length; ++i)
            {
                if (path[i].IsElement())
                {
                    element = element.Element(path[i].Value);
                }

                if (path[i].IsAttribute())
                {
                    throw new InvalidOperationException();
                }

                // A missing element ends the read with the empty list, where the entity and
                // primitive serializers would return null.
                if (element == null)
                {
                    return result;
                }

                if (path[i].IsVector())
                {
                    // i counts positions in the skipped path, and with start 0, as SectionMapper
                    // and the entity serializer pass, i + 2 is the first segment below each item
                    // element. For "Servers * Server name", i is 1, the items are Server elements,
                    // and each is read from index 3, the name attribute.
                    var elements = element.Elements(path[i + 1].Value);
                    foreach (var x in elements)
                    {
                        result.Add(serializer.Read(x, map, i + 2));
                    }

                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Existing item elements are removed before the items are written, so repeated saves into
        /// the same element replace the entries.
        /// </summary>
        public override void Write(XElement element, PropertyMap map, int start, object value)
        {
            var serializer = this.GetInnerSerializer();

            var path = map.GetPath().Skip(start).ToArray();
            for (var i = 0; i < path.Length; ++i)
            {
                if (path[i].IsElement())
                {
                    if (element.Element(path[i].Value) == null)
                    {
                        element.Add(new XElement(path[i].Value));
                    }

                    element = element.Element(path[i].Value);
                }

                if (path[i].IsAttribute())
                {
                    throw new InvalidOperationException();
                }

                if (path[i].IsVector())
                {
                    // value is the list itself. Each item gets a fresh element that is filled
                    // before it is appended, so the elements follow list order.
                    var items = value as IList;
                    element.Elements(path[i + 1].Value).Remove();
                    foreach (var item in items)
                    {
                        var xElement = new XElement(path[i + 1].Value);
                        serializer.Write(xElement, map, i + 2, item);
                        element.Add(xElement);
                    }

                    return;
                }
            }
        }

        #endregion

        #region Methods

        private DataSerializer GetInnerSerializer()
        {
            // Only the first generic argument is used, for example int for List<int>, and it
            // decides the serializer applied to every item.
            var argument = this.target.GetGenericArguments().First();

            var factory = new DataSerializerFactory();
            return factory.CreateReaderFor(argument);
        }

        private IList GetResultInstance()
        {
            return (IList)Activator.CreateInstance(this.target);
        }

        #endregion
    }
}
