/*
 * Outcome codes for server calls, numbered from 1 so the default value 0 matches none of them.
 */
namespace PelraRio.OldModels
{
    public enum EnumServerResult
    {
        Success = 1,
        InvalidLoginCredientials = 2,
        TimedOut = 3,
        NotFound = 4,
        LocalStorage = 5,
        NoNetwork = 6,

        Error = 7,
        AppOutOfDate = 8,
        InvalidJSON = 9,
        AppOffline = 10
    }
}
