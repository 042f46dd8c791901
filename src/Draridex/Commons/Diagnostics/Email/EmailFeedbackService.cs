/*
 * An IFeedbackService that receives an addressee string at construction and keeps it in a
 * read-only field. Report takes a Feedback carrying a category and content.
 */
namespace Draridex.Commons.Diagnostics.Email
{
    #region Using Directives

    #endregion

    /// <summary>
    ///   The email feedback service.
    /// </summary>
    public sealed class EmailFeedbackService : IFeedbackService
    {
        #region Fields

        private readonly string addressee;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The constructor.
        /// </summary>
        public EmailFeedbackService(string addressee)
        {
            this.addressee = addressee;
        }

        #endregion

        #region Public Methods and Operators

        public void Report(Feedback feedback)
        {
        }

        #endregion
    }
}
