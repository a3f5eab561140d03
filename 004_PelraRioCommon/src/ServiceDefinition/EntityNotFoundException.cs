/*
 * An exception for an entity that could not be found; its constructors build the message from an
 * entity type and numeric id, or pass a given message and inner exception straight to the base.
 */
using System;

namespace PelraRio.Common.ServiceDefinition
{
    public class EntityNotFoundException : Exception
    {
        public EntityNotFoundException() : base("Could not find given entity.")
        {
        }

        public EntityNotFoundException(string entityType, long entityId) : base($"Could not find {entityType} {entityId}")
        {
        }

        /// <summary>
        /// For example, ("Order", 42, "archived") gives the message "Could not find Order 42:
        /// archived".
        /// </summary>
        public EntityNotFoundException(string entityType, long entityId, string message) : base(
            $"Could not find {entityType} {entityId}: {message}")
        {
        }

        public EntityNotFoundException(string message) : base(message)
        {
        }

        public EntityNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
