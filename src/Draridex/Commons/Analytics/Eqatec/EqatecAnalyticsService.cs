/*
 * Wraps an analytics monitor built from a product id and forwards log messages, exceptions and
 * feature usage to it. Start creates and starts the monitor; before that and after Dispose, every
 * Register call is ignored. Dispose releases the monitor only if started, then resets state so
 * Start can run again.
 */
namespace Draridex.Commons.Analytics.Eqatec
{
    using System;
    using EQATEC.Analytics.Monitor;

    /// <summary>
    /// Encapsulates <see cref="IAnalyticsMonitor"/> from the Eqatec framework.
    /// </summary>
    public sealed class EqatecAnalyticsService : IAnalyticsService, IDisposable
    {
        /// <summary>
        /// True only between Start and Dispose, so monitor is non-null whenever this is set.
        /// </summary>
        private bool started;
        private string productId;
        private IAnalyticsMonitor monitor;

        public EqatecAnalyticsService(string productId)
        {
            // Only stored; no monitor exists until Start.
            this.productId = productId;
        }

        public void Start()
        {
            monitor = AnalyticsMonitorFactory.Create(productId);
            monitor.Start();
            started = true;
        }

        public void RegisterMessage(string message)
        {
            if (started)
            {
                monitor.SendLog(message);
            }
        }

        public void RegisterException(Exception ex, string context)
        {
            if (started)
            {
                monitor.TrackException(ex, context);
            }
        }

        public void RegisterFeatureUsage(string feature)
        {
            if (started)
            {
                monitor.TrackFeature(feature);
            }
        }

        public void Dispose()
        {
            if (started)
            {
                monitor.Dispose();
                monitor = null;
                started = false;
            }
        }
    }
}
