namespace PelraRio.Common.ServiceDefinition
{
    /// <summary>
    /// A failure meaning the operation is not supported where it was asked for, for example a
    /// repository with nothing to record after an upload. Callers may treat it as nothing to do.
    /// </summary>
    public class CannotPerformOperationResult : ServiceResult
    {
        public CannotPerformOperationResult(string message = null) : base(false, message)
        {
        }
    }
}
