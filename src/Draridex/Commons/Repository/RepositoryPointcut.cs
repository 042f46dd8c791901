/*
 * Identifies a repository pointcut by name, with value equality. Two instances whose names match
 * (ordinal and case-sensitive) are equal and hash alike, so they work as dictionary or set keys.
 */
namespace Draridex.Commons.Repository
{
    #region Using Directives

    #endregion

    /// <summary>
    ///   The repository pointcut.
    /// </summary>
    public sealed class RepositoryPointcut
    {
        private readonly string name;

        public RepositoryPointcut(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return this.name; }
        }

        public override int GetHashCode()
        {
            return this.name.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // An object of another type, or null, compares as not equal.
            var pointcut = obj as RepositoryPointcut;
            return pointcut != null && pointcut.Name == this.Name;
        }
    }
}
