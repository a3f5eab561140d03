using System.Collections.Generic;

namespace PelraRio
{
    // This interface is for exceptions passed to Analytics.TrackError, where we need the totality of the information passed in to the Exception object
    public interface IZaldevanException
    {
        // This can be from an inner exception, or do some filtering on duplicate types of exception, etc. to include only what is necessary
        // The first string is the TypeName of the logged exception
        // The second string is the logged value.
        // For example, if TypeName is "isThirdAttempt" and thevalue is "false", that gets logged
        IEnumerable<(string, string)> LoggableProperties { get; }
    }
}
