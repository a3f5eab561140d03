/*
 * Represents an operation's outcome as a success flag with an optional failure message and
 * exception, created through static factories because the constructor is protected.
 */
using System;

namespace PelraRio
{
    public class ServiceResult
    {
        public string FailureMessage { get; }
        protected ServiceResult(bool success, string failMessage = null, Exception exception = null)
        {
            Success = success;
            FailureMessage = failMessage;
            Exception = exception;
        }
        public static ServiceResult IsFailure(string message, Exception exception = null)
        {
            return new ServiceResult(false, message, exception);
        }

        /// <summary>
        /// Copies another result's message and exception into a new failure, even if that result
        /// succeeded; a null argument throws.
        /// </summary>
        public static ServiceResult IsFailure(ServiceResult result)
        {
            return new ServiceResult(false, result.FailureMessage, result.Exception);
        }

        public static ServiceResult IsSuccess()
        {
            return new ServiceResult(true);
        }
        public bool Success { get; }
        /// <summary>
        /// Derived from Success, so the two always disagree.
        /// </summary>
        public bool Failure => !Success;
        public Exception Exception { get; }
    }


}
