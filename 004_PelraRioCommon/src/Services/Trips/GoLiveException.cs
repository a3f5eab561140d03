/*
 * An exception type that carries a message and can wrap the exception that caused it.
 */
using System;

namespace PelraRio.Common.Services.Trips
{
    public class GoLiveException
        : Exception
    {
        public GoLiveException(string message)
            : base(message) { }

        /// <summary>
        /// Passes inner to the base constructor, which keeps it as InnerException.
        /// </summary>
        public GoLiveException(string message, Exception inner)
            : base(message, inner) { }
    }
}
