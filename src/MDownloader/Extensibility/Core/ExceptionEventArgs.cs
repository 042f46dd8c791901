/*
 * Immutable event data pairing an exception with a free-form context string. Both are set once in
 * the constructor and exposed read-only, and neither is validated, so either may be null.
 */
using System;

namespace MDownloader.Extensibility.Core
{
    public sealed class ExceptionEventArgs : EventArgs
    {
        private readonly Exception exception;
        private readonly string context;

        public ExceptionEventArgs(Exception exception, string context)
        {
            this.exception = exception;
            this.context = context;
        }

        public Exception Exception
        {
            get { return exception; }
        }

        public string Context
        {
            get { return context; }
        }
    }
}
