/*
 * Wraps the outcome of an API call as success or failure plus an optional HTTP status code, on top
 * of ServiceResult and ServiceResult<T>. Both constructors are protected, so instances come only
 * from the static factories. The generic class carries a typed payload. The non-generic class
 * carries only status, message and exception, and its From overloads collapse typed results, plain
 * service results or raw HTTP responses into that shape.
 */
using System;
using System.Net;
using System.Net.Http;

namespace PelraRio.Common.ServiceDefinition
{
    public class ApiServiceResult<T> : ServiceResult<T> {
        public HttpStatusCode? StatusCode { get; private set; }

        public override T Payload => _payload;

        protected ApiServiceResult(bool success, string failMessage = null, T payload = default, Exception exception = null, HttpStatusCode? statusCode = null) : base(success, failMessage, payload, exception) {
            StatusCode = statusCode;
        }

        public static ApiServiceResult<T> IsFailure(string message, HttpStatusCode? statusCode = null, Exception exception = null) {
            ApiServiceResult<T> result = new ApiServiceResult<T>(false, message, exception: exception, statusCode: statusCode);
            return result;
        }

        /// <summary>
        /// Keeps a payload alongside the failure so a caller can read data that came back with an
        /// error, such as the server copy ResponseHelper&lt;T&gt; returns on HTTP 409.
        /// </summary>
        public static ApiServiceResult<T> IsFailure(string message, T payload, HttpStatusCode? statusCode, Exception exception = null) {
            ApiServiceResult<T> result = new ApiServiceResult<T>(false, message, payload, exception, statusCode);
            return result;
        }

        /// <summary>
        /// Re-types a failure for another payload type: message, exception and status are copied
        /// and the payload is dropped. The input's Success is not read, so the output is a failure
        /// in every case.
        /// </summary>
        public static ApiServiceResult<T> IsFailure(ApiServiceResult result) {
            return new ApiServiceResult<T>(false, result.FailureMessage, exception: result.Exception, statusCode: result.StatusCode);
        }

        /// <summary>
        /// A plain ServiceResult has no status, so the new failure's StatusCode is null.
        /// </summary>
        public static ApiServiceResult<T> IsFailure(ServiceResult result) {
            return new ApiServiceResult<T>(false, result.FailureMessage, exception: result.Exception);
        }
        
        public static ApiServiceResult<T> IsFailure<U>(ApiServiceResult<U> result) {
            return new ApiServiceResult<T>(false, result.FailureMessage, exception: result.Exception, statusCode: result.StatusCode);
        }

        public static ApiServiceResult<T> IsSuccess(T payload, HttpStatusCode statusCode) {
            return new ApiServiceResult<T>(true, payload: payload, statusCode:statusCode);
        }

        /// <summary>
        /// Changes the payload type from D to B, which the D : B constraint allows without a cast.
        /// The success branch reads StatusCode.Value. It relies on success results being built by
        /// IsSuccess, which always takes a non-null status.
        /// </summary>
        public static ApiServiceResult<B> From<D,B>(ApiServiceResult<D> from) where D : B {
            return from.Success ? ApiServiceResult<B>.IsSuccess(from.Payload, from.StatusCode.Value) : ApiServiceResult<B>.IsFailure(from.FailureMessage, statusCode: from.StatusCode, exception: from.Exception);
        }
    }

    public class ApiServiceResult : ServiceResult {
        public HttpStatusCode? StatusCode { get; private set; }

        protected ApiServiceResult(bool success, string failMessage = null, Exception exception = null, HttpStatusCode? statusCode = null) : base(success, failMessage, exception) {
            StatusCode = statusCode;
        }

        public static ApiServiceResult IsFailure(string message, HttpStatusCode? statusCode = null, Exception exception = null) {
            ApiServiceResult result = new ApiServiceResult(false, message, exception, statusCode);
            return result;
        }

        public static ApiServiceResult IsSuccess(HttpStatusCode? statusCode) {
            return new ApiServiceResult(true, statusCode:statusCode);
        }

        public static ApiServiceResult From<T>(ApiServiceResult<T> result) {
            return result.Success ? ApiServiceResult.IsSuccess(result.StatusCode) :
                ApiServiceResult.IsFailure(result.FailureMessage, result.StatusCode, result.Exception);
        }

        /// <summary>
        /// A sent request's result: success follows the response's status, not only the transport.
        /// </summary>
        public static ApiServiceResult From(ApiServiceResult<HttpResponseMessage> result) {
            // Example: the transport succeeded and the payload is a 404 response, so the result is
            // a failure with StatusCode NotFound and no message. A null payload or a failed
            // transport keeps the original message, status and exception.
            return result.Success && result.Payload != null ? From(result.Payload) :
                ApiServiceResult.IsFailure(result.FailureMessage, result.StatusCode, result.Exception);
        }

        public static ApiServiceResult From(ServiceResult result) {
            // A plain ServiceResult has no status, so success is reported as OK and failure with a
            // null status.
            return result.Success ? ApiServiceResult.IsSuccess(HttpStatusCode.OK) : ApiServiceResult.IsFailure(result.FailureMessage, null, result.Exception);
        }

        public static ApiServiceResult From(HttpResponseMessage response) {
            return new ApiServiceResult(response.IsSuccessStatusCode, statusCode: response.StatusCode);
        }
    }
}
