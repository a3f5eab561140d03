// Stand-in for MvvmCross (exceptions): MvxException and the MvxWrap helper the navigation service uses.
using System;

namespace MvvmCross.Exceptions
{
    public class MvxException : Exception
    {
        public MvxException() { }
        public MvxException(string message) : base(message) { }
        public MvxException(string messageFormat, params object[] args) : base(string.Format(messageFormat, args)) { }
        public MvxException(Exception innerException, string message) : base(message, innerException) { }
    }

    public static class MvxExceptionExtensions
    {
        /// <summary>Wraps an exception in an MvxException that carries the given message and keeps the original as inner exception.</summary>
        public static MvxException MvxWrap(this Exception exception, string message) => new MvxException(exception, message);
    }
}
