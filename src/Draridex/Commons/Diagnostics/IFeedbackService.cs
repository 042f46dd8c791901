namespace Draridex.Commons.Diagnostics
{
    /// <summary>
    ///   Sends the feedback a user writes.
    /// </summary>
    public interface IFeedbackService
    {
        void Report(Feedback feedback);
    }
}
