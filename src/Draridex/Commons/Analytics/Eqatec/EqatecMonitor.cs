namespace Draridex.Commons.Analytics.Eqatec
{
    using EQATEC.Analytics.Monitor;

    /// <summary>
    /// Encapsulates an <see cref="ILogAnalyticsMonitor"/> from the Eqatec framework.
    /// </summary>
    internal sealed class EqatecMonitor : ILogAnalyticsMonitor
    {
        /// <summary>
        /// Both members discard their input, so anything the monitor logs through this sink is
        /// dropped.
        /// </summary>
        public void LogError(string errorMessage)
        {
        }

        public void LogMessage(string message)
        {
        }
    }
}
