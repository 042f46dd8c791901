/*
 * Immutable pair of a group key and a display name, both set once in the constructor and only read
 * afterwards.
 */
namespace Draridex.Commons.Extensions.Commands
{
    public sealed class GroupDescription
    {
        #region Fields

        /// <summary>
        /// Accepts any object or null. No equality override exists, so instances compare by
        /// reference.
        /// </summary>
        private readonly object id;
        
        private readonly string name;

        #endregion

        #region Constructors

        public GroupDescription(object id, string name)
        {
            this.id = id;
            this.name = name;
        }

        #endregion

        #region Public properties

        public object Id
        {
            get
            {
                return this.id;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        #endregion
    }
}
