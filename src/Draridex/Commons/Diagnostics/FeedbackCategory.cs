/*
 * A named category for feedback. It does not override Equals, so two categories with the same name
 * are still distinct objects in comparisons.
 */
namespace Draridex.Commons.Diagnostics
{
    /// <summary>
    /// The feedback category.
    /// </summary>
    public class FeedbackCategory
    {
        #region Fields

        private readonly string name;

        #endregion

        #region Constructors and Destructors

        public FeedbackCategory(string name)
        {
            this.name = name;
        }

        #endregion

        #region Public Properties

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
