/*
 * Application-specific exception type; its three constructors pass an optional message and inner
 * exception straight to the base Exception.
 */
using System;

namespace Albelio.Core
{
    /// <summary>
    /// Represents errors that occur during application execution
    /// </summary>
    [Serializable]
    public class AlbelioException : Exception
    {
        public AlbelioException()
        {
        }

        public AlbelioException(string message)
            : base(message)
        {
        }

        public AlbelioException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
