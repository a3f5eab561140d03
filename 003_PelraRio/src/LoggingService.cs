/*
 * Turns app events, exceptions and failed service results into single text lines sent to Trace
 * under the PelraRio category. Each public logger builds a property dictionary, usually through
 * Merge, folds its texts together with Join, and hands kind, text and properties to Write, which
 * formats the line. The user id stored by SetUserInfo is static state shared by every later call
 * and is appended to each line once set, so SetUserInfo has to run before any entry that should
 * carry it. The gear and challenge loggers only assemble fixed property sets and pass them to
 * LogEvent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using PelraRio.Domain.Tournaments;
using PelraRio.Exceptions;

namespace PelraRio
{
    /// <summary>
    /// The app's log of events, errors and failed results. Every entry is written as one line to the
    /// trace listeners, tagged with the signed-in user set by SetUserInfo.
    /// </summary>
    public static class LoggingService
    {
        /// <summary>
        /// Read by Write on every entry; while it is null or empty, lines carry no user tag.
        /// </summary>
        private static string _userId;
        private static string _userEmail;
        private static string _userHandle;
        private static string _notificationToken;
        private static string _newUserEmail;

        public static void SetUserInfo(string userId, string userEmail, string userHandle)
        {
            // The fields are assigned before the Write below, so the User entry itself already
            // carries the new user id.
            _userId = userId;
            _userEmail = userEmail;
            _userHandle = userHandle;
            Write("User", $"{userHandle} <{userEmail}>", null);
        }

        /// <summary>
        /// Marks the account being registered, so its first events read as those of a new user.
        /// </summary>
        public static void SetNewUserFlag(string email)
        {
            _newUserEmail = email;
            Write("NewUser", email, null);
        }

        public static void UpdateNotificationToken(string token)
        {
            _notificationToken = token;
            Write("NotificationToken", token, null);
        }

        /// <summary>
        /// The three dictionaries are logged together; isMonetized marks revenue events.
        /// </summary>
        public static void LogEvent(string eventName, string message = null, IDictionary<string, string> properties = null,
                                    bool isMonetized = false, IDictionary<string, string> options = null,
                                    IDictionary<string, string> analyticsProperties = null)
        {
            // Merged in argument order, so on a shared key analyticsProperties beats options,
            // which beats properties.
            var all = Merge(properties, options, analyticsProperties);
            // Set after merging, so it overwrites any IsMonetized key a caller passed.
            if (isMonetized)
                all["IsMonetized"] = "true";
            // Join drops a null or empty message: Join("GearAdded", null) gives just "GearAdded",
            // while a message gives "GearAdded | text".
            Write("Event", Join(eventName, message), all);
        }

        /// <summary>
        /// An exception that carries its own loggable values (IZaldevanException) adds them to the entry.
        /// </summary>
        public static void LogException(this Exception exception, string message = null, IDictionary<string, string> properties = null)
        {
            // Merge always returns a new dictionary, so the additions below never modify the
            // caller's dictionary.
            var all = Merge(properties);
            // A null exception fails this type test, and its ToString below becomes null, which
            // Join drops.
            if (exception is IZaldevanException zaldevanException)
            {
                // Written after the caller's properties, so on a shared key the exception's own
                // value wins.
                foreach (var (key, value) in zaldevanException.LoggableProperties)
                    all[key] = value;
            }
            Write("Exception", Join(message, exception?.ToString()), all);
        }

        public static void LogError(Exception exception, string message, string methodName, string className)
        {
            // Method and Class go in as ordinary properties; values with the same keys from an
            // IZaldevanException replace them.
            LogException(exception, message, new Dictionary<string, string>
            {
                { "Method", methodName },
                { "Class", className }
            });
        }

        /// <summary>
        /// Logs a failed result as a ServiceResultException naming the calling method, file and line;
        /// a successful result is not logged.
        /// </summary>
        public static void LogServiceResult(this ServiceResult result, string message = null,
                                            [CallerMemberName] string methodName = "",
                                            [CallerFilePath] string sourceFilePath = "",
                                            [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Null results are skipped as well as successful ones, so callers can pass any result
            // without checking it first.
            if (result == null || result.Success)
                return;

            // The wrapper exception carries the caller details filled in by the caller-info
            // attributes, so the entry points at the call site rather than at this method.
            LogException(new ServiceResultException(result, methodName, sourceFilePath, sourceLineNumber), message);
        }

        public static void LogViewShown(string viewName) => Write("ViewShown", viewName, null);

        public static void LogViewHidden(string viewName) => Write("ViewHidden", viewName, null);

        public static void LogDeviceStatus(string deviceType, string status, IDictionary<string, string> otherData)
        {
            // DeviceType and Status are set after merging, so they replace same-named keys in
            // otherData.
            var all = Merge(otherData);
            all["DeviceType"] = deviceType;
            all["Status"] = status;
            Write("DeviceStatus", deviceType, all);
        }

        public static void LogGearAddedEvent(long serverId, string gearName, string gearType, long brandId, string brandName, string sourceLocation)
        {
            LogEvent("GearAdded", properties: GearProperties(serverId, gearName, gearType, brandId, brandName, sourceLocation));
        }

        public static void LogGearShopClickedEvent(long serverId, string gearName, string itemUrl, string gearType, long brandId, string brandName, string sourceLocation)
        {
            // GearProperties returns a new dictionary on each call, so adding ItemUrl here affects
            // only this event.
            var properties = GearProperties(serverId, gearName, gearType, brandId, brandName, sourceLocation);
            properties["ItemUrl"] = itemUrl;
            LogEvent("GearShopClicked", properties: properties);
        }

        public static void LogChallengeAccepted(long challengeId, string challengeName, bool fromShare)
        {
            var properties = ChallengeProperties(challengeId, challengeName);
            properties["FromShare"] = fromShare.ToString();
            LogEvent("ChallengeAccepted", properties: properties);
        }

        public static void LogChallengeCompleted(long challengeId, string challengeName)
        {
            LogEvent("ChallengeCompleted", properties: ChallengeProperties(challengeId, challengeName));
        }

        public static void LogChallengeProgress(long challengeId, string challengeName, int percent)
        {
            var properties = ChallengeProperties(challengeId, challengeName);
            properties["Percent"] = percent.ToString();
            LogEvent("ChallengeProgress", properties: properties);
        }

        public static void LogChallengeShareOpened(long challengeId)
        {
            LogEvent("ChallengeShareOpened", properties: new Dictionary<string, string> { { "ChallengeId", challengeId.ToString() } });
        }

        public static void LogChallengeShared(Challenge challenge)
        {
            // Only the challenge's Id and Name are read.
            LogEvent("ChallengeShared", properties: ChallengeProperties(challenge.Id, challenge.Name));
        }

        private static Dictionary<string, string> GearProperties(long serverId, string gearName, string gearType, long brandId, string brandName, string sourceLocation)
        {
            return new Dictionary<string, string>
            {
                { "ServerId", serverId.ToString() },
                { "GearName", gearName },
                { "GearType", gearType },
                { "BrandId", brandId.ToString() },
                { "BrandName", brandName },
                { "SourceLocation", sourceLocation }
            };
        }

        private static Dictionary<string, string> ChallengeProperties(long challengeId, string challengeName)
        {
            return new Dictionary<string, string>
            {
                { "ChallengeId", challengeId.ToString() },
                { "ChallengeName", challengeName }
            };
        }

        /// <summary>
        /// Null dictionaries are skipped, and on a repeated key the later dictionary's value
        /// replaces the earlier one; with no input the result is empty, never null.
        /// </summary>
        private static Dictionary<string, string> Merge(params IDictionary<string, string>[] dictionaries)
        {
            var all = new Dictionary<string, string>();
            foreach (var pair in dictionaries.Where(d => d != null).SelectMany(d => d))
                all[pair.Key] = pair.Value;
            return all;
        }

        /// <summary>
        /// Empty parts are dropped before joining: ("a", "", "b") gives "a | b", and all-empty
        /// input gives an empty string.
        /// </summary>
        private static string Join(params string[] parts) => string.Join(" | ", parts.Where(p => !string.IsNullOrEmpty(p)));

        private static void Write(string kind, string text, IDictionary<string, string> properties)
        {
            // The O format writes local time with its offset in round-trip form, so lines sort by
            // time and parse back exactly.
            var line = $"{DateTimeOffset.Now:O} [{kind}] {text}";
            // An empty dictionary adds nothing, so no empty braces appear; a dictionary with
            // ServerId 7 and GearName x is appended as " {ServerId=7, GearName=x}".
            if (properties != null && properties.Count > 0)
                line += " {" + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}")) + "}";
            if (!string.IsNullOrEmpty(_userId))
                line += $" (user {_userId})";
            // Sends the finished line, with PelraRio as its category, to the trace listeners
            // configured for the process.
            Trace.WriteLine(line, "PelraRio");
        }
    }
}
