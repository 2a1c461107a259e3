/*
 * An assembly-internal exception type that carries a message and, optionally, the exception that
 * caused it.
 */
using System;

namespace App.Resources {
    internal class OperationFailedException : Exception {
        internal OperationFailedException(string message) : base(message) { }
        /// <summary>
        /// Passing the cause through keeps it reachable as InnerException.
        /// </summary>
        internal OperationFailedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
