/*
 * Defines the exception types used across services, each a thin subclass of Exception that passes
 * a fixed or caller-given message to the base constructor. DependencyNotSyncedException builds its
 * message from the entity and dependency type and id, for example "Cannot sync Trip 5 until User 2
 * has been synced." ApiException also keeps an HTTP status, which may be null.
 */
using System;
using System.Net;

namespace PelraRio.Common.ServiceDefinition
{
    public class ConnectivityException : Exception {
        public ConnectivityException() : base("Failed due to lack of connectivity.") { }
    }

    public class EntityNotSyncedException : Exception {
        public EntityNotSyncedException(string entityType, long entityId) : base("Entity has not yet been uploaded.") { }
    }

    public class DependencyNotSyncedException : Exception {
        public DependencyNotSyncedException(string entityType, long entityId, string dependencyType, long dependencyId) : base($"Cannot sync {entityType} {entityId} until {dependencyType} {dependencyId} has been synced.") { }
    }

    public class ApiException : Exception {
        /// <summary>
        /// Set once in the constructor; null means no status was given.
        /// </summary>
        public readonly HttpStatusCode? StatusCode;

        public ApiException(string message, HttpStatusCode? statusCode) : base(message) {
            StatusCode = statusCode;
        }
    }

    public class MappingException : Exception {
        public MappingException(string message) : base(message) {}
    }

    public class LocationException : Exception {
        public LocationException(string message) : base(message) {}
    }

    public class InitializationException : Exception {
        public InitializationException(string message) : base(message) {}
    }

    public class ImageLoadException : Exception {
        public ImageLoadException(string message) : base(message) { }
    }

    public class BindingException : Exception {
        public BindingException(string message) : base(message) { }
    }
}
