/*
 * Error message constants for controller responses. Each value is a dotted numeric code, a pipe,
 * then readable text. They are const because attribute arguments must be constant expressions, as
 * in LoginRequestModel, which passes ValueIsRequired as a Required ErrorMessage.
 */
namespace JalvoTro.Web.Api.Models.Constants
{
    public static partial class Constants
    {
        public static class ControllerErrors
        {
            /// <summary>
            /// Splitting a value at its first pipe gives the code and the message, for example
            /// "000.001" and "Value is required."
            /// </summary>
            public const string MalformedPayload = "000.000|There is an error in the Json or XML object.";
            public const string ValueIsRequired = "000.001|Value is required.";
            public const string EmailInvalid = "000.002|Email address entered is not a valid email.";
            public const string DateFormatInvalid = "000.004|The date value provided is invalid.";
            public const string MaxLengthError = "000.005|The value is too long for this field";
            public const string UsStateNotFound = "000.400|US State not found.";
            public const string NullRequest = "000.402|Request is Null";
            /// <summary>
            /// Codes in the 100 group cover roles, user creation and external login errors.
            /// </summary>
            public const string BasicUserRoleNotFound = "100.501|Unexpected error: Role BasicUser not found.";
            public const string ExternalLoginUserNotFoundInUsers = "100.504|User from UserLogin table was not found.";
            public const string UserUpdateAfterLoginFailed = "100.506|Unexpected error updating new user. Please check log.";
            public const string ExistingUserNotFound = "100.507|Unexpected error: Existing user not found. Please check log.";
            public const string AddGoogleLoginFailed = "100.508|Unexpected error adding new Google login. Please check log.";
            public const string AddFacebookLoginFailed = "100.509|Unexpected error adding or updating new Facebook login. Please check log.";
            public const string NewUserEmailExists = "100.009|Cannot create new user - email already exists.";
            public const string GoogleNewUserEmailExists = "100.010|Cannot create Google User - email already exists.";
            public const string FacebookNewUserEmailExists = "100.011|Cannot create Facebook User - email already exists.";
            public const string IncorrectUsernameOrPassword = "100.400|Invalid Username or Password";
            /// <summary>
            /// Message for a catch that names more than one of bait, lure or fly.
            /// </summary>
            public const string FlyBaitLureError = "250.400|A catch may contain a bait, a lure, or a fly - but not more than one of these";
            public const string IncorrectSharedPageType = "300.400|Incorrect shared page type";
            /// <summary>
            /// MutableFrom and MutableTo are reported under separate codes, 350.400 and 350.401.
            /// </summary>
            public const string MutableFromError = "350.400|MutableFrom is false";
            public const string MutableToError = "350.401|MutableTo is false";
            /// <summary>
            /// Codes are not unique here. These four and MethodNotFound all use 400.501, so only
            /// the message text tells them apart.
            /// </summary>
            public const string AddTripTimeTrackFailed = "400.501|Unexpected error adding new Trip TimeTrack Data. Please check log.";
            public const string AddTripPathFailed = "400.501|Unexpected error adding new Trip Path. Please check log.";
            public const string AddTripCastFailed = "400.501|Unexpected error adding new Trip Cast. Please check log.";
            public const string AddTripMethodFailed = "400.501|Unexpected error adding new Trip Method. Please check log.";
            public const string MethodNotFound = "400.501|Method to be added for tripMethod is not found.";
            public const string TripNotFound = "400.400|Trip not found.";
            public const string UseCatchController = "450.400|Catches must be updated using the Catches Controller";
            public const string AppVersionNotFound = "500.400|AppVersion not found.";
            /// <summary>
            /// As its text states, image upload accepts only multipart form data. Any other media
            /// type gets this 600.415 message.
            /// </summary>
            public const string IncorrectMediaType = "600.415|Unsupported MediaType For Image Upload. Only Multipart/FormData Is Supported";
            public const string UnAuthorizedUser = "600.401|Not an Authorized User";
            public const string NoUploadedFiles = "600.400|No Files are uploaded";
            /// <summary>
            /// Message for a requested handle that another user already holds.
            /// </summary>
            public const string UserHandleConflict = "900.400|Another user is using this handle.";
        }
    }
}
