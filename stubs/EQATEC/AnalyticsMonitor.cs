// Stands in for EQATEC.Analytics.Monitor, the client library of an outside analytics service that
// can't be had. Only the members the program calls. It sends nothing anywhere: each monitor appends
// what it is told, one line each, to a local log file,
// <LocalApplicationData>/AnalyticsMonitor/analytics.log.
using System;
using System.IO;

namespace EQATEC.Analytics.Monitor
{
    public static class AnalyticsMonitorFactory
    {
        public static IAnalyticsMonitor Create(string productId)
        {
            return new LogFileMonitor(productId);
        }
    }

    public interface IAnalyticsMonitor : IDisposable
    {
        void Start();

        void SendLog(string message);

        void TrackException(Exception exception, string contextMessage);

        void TrackFeature(string featureName);
    }

    public interface ILogAnalyticsMonitor
    {
        void LogError(string errorMessage);

        void LogMessage(string message);
    }

    internal sealed class LogFileMonitor : IAnalyticsMonitor
    {
        private static readonly object Sync = new object();
        private readonly string productId;

        public LogFileMonitor(string productId)
        {
            this.productId = productId;
        }

        public static string LogPath
        {
            get
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return Path.Combine(Path.Combine(folder, "AnalyticsMonitor"), "analytics.log");
            }
        }

        public void Start()
        {
            Write("start", string.Empty);
        }

        public void SendLog(string message)
        {
            Write("log", message);
        }

        public void TrackException(Exception exception, string contextMessage)
        {
            Write("exception", contextMessage + ": " + exception);
        }

        public void TrackFeature(string featureName)
        {
            Write("feature", featureName);
        }

        public void Dispose()
        {
            Write("stop", string.Empty);
        }

        private void Write(string kind, string text)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2} {3}{4}", DateTime.Now, productId, kind, text, Environment.NewLine);
            // Like the service's own client, a monitor never fails its caller: a log that can't be
            // written is skipped.
            try
            {
                lock (Sync)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogPath));
                    File.AppendAllText(LogPath, line);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
