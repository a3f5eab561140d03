/*
 * Extends the non-generic ServiceResult with a typed payload that can only be read from a
 * successful result. The constructor is protected, so results are built through the static
 * IsSuccess and IsFailure factories. ToServiceResult and the Cast extension convert results while
 * keeping the message and exception.
 */
using System;

namespace PelraRio
{
    public class ServiceResult<T> : ServiceResult
    {
        protected readonly T _payload;
        public virtual T Payload
        {
            get
            {
                // Reading Payload from a failed result throws, so callers check Success first.
                if (!Success) throw new InvalidOperationException("The operation failed: " + FailureMessage);
                return _payload;
            }
        }


        protected ServiceResult(bool success, string failMessage = null, T payload = default, Exception exception = null)
            : base(success, failMessage, exception)
        {
            _payload = payload;
        }
        public ServiceResult ToServiceResult()
        {
            return Success
                ? ServiceResult.IsSuccess()
                : ServiceResult.IsFailure(FailureMessage, Exception);
        }

        public static new ServiceResult<T> IsFailure(string message, Exception exception = null)
        {
            return new ServiceResult<T>(false, message, exception: exception);
        }
        /// <summary>
        /// Copies the message and exception from a failed untyped result; passing a successful one
        /// throws ArgumentException.
        /// </summary>
        public static ServiceResult<T> IsFailure(ServiceResult serviceResult)
        {
            if (serviceResult.Success)
                throw new ArgumentException("Argument must be failed result", nameof(serviceResult));
            return new ServiceResult<T>(false, serviceResult.FailureMessage, exception: serviceResult.Exception);
        }
        public static new ServiceResult<T> IsSuccess(T payload)
        {
            return new ServiceResult<T>(true, payload: payload);
        }
    }

    public static class ServiceResultExtension
    {
        /// <summary>
        /// Payload is read only on success, so converting a failure never throws.
        /// </summary>
        public static ServiceResult<I> Cast<T, I>(this ServiceResult<T> serviceResult)
            where T : I
        {
            return serviceResult.Success
                ? ServiceResult<I>.IsSuccess(serviceResult.Payload)
                : ServiceResult<I>.IsFailure(serviceResult.FailureMessage, serviceResult.Exception);
        }
    }
}
