/*
 * Holds the settings a browser uses to reach the network: an optional timeout, a proxy stored as
 * one "host:port" string, and proxy credentials that count as required only once a non-empty
 * username has been set.
 */
using System;

namespace Html.Engine.Browsing
{
    public sealed class BrowserConfiguration
    {
        private string proxy;
        private string username;
        private string password;
        private TimeSpan? timeout;

        public TimeSpan? TimeOut
        {
            get { return timeout; }
            set { timeout = value; }
        }


        public string Proxy
        {
            get { return proxy; }
        }


        public bool IsProxyAuthenticationRequired()
        {
            return string.IsNullOrEmpty(username) == false;
        }


        public string Username
        {
            get { return username; }
        }


        public string Password
        {
            get { return password; }
        }


        public void SetProxy(string host, int port)
        {
            // For example, host "proxy" and port 8080 give "proxy:8080".
            proxy = host + ":" + port;
        }


        public void SetProxyCredentials(string username, string password)
        {
            this.username = username;
            this.password = password;
        }
    }
}
