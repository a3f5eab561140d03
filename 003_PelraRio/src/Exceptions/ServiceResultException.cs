/*
 * Exception built from a failed ServiceResult, with a message of the form "<method> failed:
 * <failure message>". The calling method, file and line are kept for logging.
 */
using System;
using System.Collections.Generic;

namespace PelraRio.Exceptions
{
	public class ServiceResultException : Exception, IZaldevanException
	{
		public readonly string FailedMethod;
		public readonly string SourceFilePath;
		public readonly string SourceLineNumber;

		public ServiceResultException(ServiceResult serviceResult, string failedMethod, string sourceFilePath, int sourceLineNumber) : base(failedMethod + " failed: " + serviceResult.FailureMessage)
		{
			FailedMethod = failedMethod;
			SourceFilePath = sourceFilePath;
			SourceLineNumber = sourceLineNumber.ToString();
		}
		/// <summary>
		/// Yields three name-value pairs and substitutes "Unknown" for any null field.
		/// </summary>
		public IEnumerable<(string, string)> LoggableProperties
		{
			get
			{
				yield return (nameof(FailedMethod), FailedMethod ?? "Unknown");
				yield return (nameof(SourceFilePath), SourceFilePath ?? "Unknown");
				yield return (nameof(SourceLineNumber), SourceLineNumber ?? "Unknown");
			}
		}
	}
}
