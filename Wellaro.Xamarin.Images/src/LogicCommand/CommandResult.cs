using System.Collections.Generic;

namespace Wellaro.LogicCommand
{
    public enum TaskResult
    {
        Success,
        Error
    }

    public enum NotificationSeverity
    {
        Error
    }

    /// <summary>
    /// The messages a command reports with its result, each with its severity.
    /// </summary>
    public class Notification
    {
        private readonly List<KeyValuePair<string, NotificationSeverity>> _messages = new List<KeyValuePair<string, NotificationSeverity>>();

        public Notification()
        {
        }

        /// <summary>
        /// A notification holding one error message.
        /// </summary>
        public Notification(string errorMessage)
        {
            Add(errorMessage, NotificationSeverity.Error);
        }

        public IReadOnlyList<KeyValuePair<string, NotificationSeverity>> Messages => _messages;

        public void Add(string message, NotificationSeverity severity)
        {
            _messages.Add(new KeyValuePair<string, NotificationSeverity>(message, severity));
        }
    }

    /// <summary>
    /// Base of the command results: Success with no messages until a command says otherwise.
    /// </summary>
    public abstract class CommandResult
    {
        public TaskResult TaskResult { get; set; } = TaskResult.Success;

        public Notification Notification { get; set; } = new Notification();
    }
}
