namespace Draridex.Commons.Analytics
{
    using System;

    /// <summary>
    /// Reports messages, exceptions and the features used.
    /// </summary>
    public interface IAnalyticsService
    {
        void Start();

        void RegisterMessage(string message);

        void RegisterException(Exception exception, string context);

        void RegisterFeatureUsage(string feature);
    }
}
