/*
 * Picks the serializer for a type. Scalar-like types get PrimitiveDataSerializer, types assignable
 * to IList get ListDataSerializer, and everything else gets EntityDataDeserializer, which calls
 * back here for its members.
 */
namespace Draridex.Commons.Configuration.Mapping
{
    #region Using Directives

    using System;
    using System.Collections;

    #endregion

    /// <summary>
    ///   The data reader factory.
    /// </summary>
    internal sealed class DataSerializerFactory
    {
        #region Public Methods and Operators

        public DataSerializer CreateReaderFor(Type type)
        {
            if (this.IsPrimitive(type))
            {
                return new PrimitiveDataSerializer(type);
            }

            // This check runs after IsPrimitive, so string (which is not an IList) never reaches
            // it.
            if (this.IsList(type))
            {
                return new ListDataSerializer(type);
            }

            // Any other type falls through to the entity serializer, including nullable value
            // types such as int?, which are neither CLR primitives nor lists.
            return new EntityDataDeserializer(type);
        }

        #endregion

        #region Methods

        private bool IsPrimitive(Type type)
        {
            // Decimal and DateTime are not CLR primitives, so they are listed explicitly.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid)
                || type == typeof(decimal) || type == typeof(DateTime);
        }

        private bool IsList(Type type)
        {
            return typeof(IList).IsAssignableFrom(type);
        }

        #endregion
    }
}
