/*
 * Wraps an Android WebView resource error as an exception whose message reads "<code>:
 * <description>".
 */
using System;
using Android.Webkit;

namespace LorveNex.Droid.Exceptions
{
    public class WebResourceErrorException : Exception
    {
        private readonly WebResourceError _error;
        public  WebResourceErrorException(WebResourceError e)
        {
            _error = e;
        }

        public override string Message => $"{_error.ErrorCode}: {_error.Description}";
    }
}
