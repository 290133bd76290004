using System;

namespace FenraTix.Security.CodeAccess.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a code access is invalid (i.e. retrieving functionality or operations without proper credentials).
    /// </summary>
    public class CodeAccessException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CodeAccessException"/> class.
        /// </summary>
        public CodeAccessException() : base() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="CodeAccessException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public CodeAccessException(string message) : base(message) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="CodeAccessException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
        public CodeAccessException(string message, Exception innerException) : base (message, innerException) { }
    }
}
