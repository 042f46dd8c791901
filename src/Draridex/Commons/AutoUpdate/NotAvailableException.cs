/*
 * Serializable exception that carries a message together with the exception that caused it.
 */
using System;

namespace Draridex.Commons.AutoUpdate
{
    [Serializable]
    public sealed class NotAvailableException : ApplicationException
    {
        public NotAvailableException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
