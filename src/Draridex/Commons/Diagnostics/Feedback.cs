/*
 * A feedback entry with a category fixed at construction and text content that starts empty.
 */
namespace Draridex.Commons.Diagnostics
{
    /// <summary>
    /// The feedback.
    /// </summary>
    public sealed class Feedback
    {
        #region Fields

        private FeedbackCategory category;

        private string content;

        #endregion

        #region Constructors and Destructors

        public Feedback(FeedbackCategory category)
        {
            this.category = category;
            this.content = string.Empty;
        }

        #endregion

        #region Public Properties

        public FeedbackCategory Category
        {
            get
            {
                return this.category;
            }
        }

        public string Content
        {
            get
            {
                return this.content;
            }

            set
            {
                // Assigning null stores an empty string, so Content is never null.
                this.content = value ?? string.Empty;
            }
        }

        #endregion
    }
}
