/*
 * Templates for share emails and the public shared-page URL. Brace placeholders in each must be
 * replaced before use.
 */
namespace JalvoTro.Web.Api.Models.Constants
{
    public static partial class Constants
    {

        public static class Shares
        {
            /// <summary>
            /// The body is HTML with breaks and a link. Its embedded newlines and indentation
            /// spaces are part of the string, and RemoveLineEndings would strip the newlines.
            /// </summary>
            public const string EmailBodyForShare = "{UserFirstName} has shared a {TYPE} with you on ZALDEVAN. <br />\n                                                        {Message}\n                                                        Click <a href=\"{Link}\">here </a> to access. <br/>";
            public const string EmailSubjectForShare = "{UserFirstName} has shared a {TYPE} with you on ZALDEVAN.";
            /// <summary>
            /// Fill {version} with ApiVersion to get a path like
            /// api/v1/shares/public/{permalink}/page.
            /// </summary>
            public const string SharedPageRelativeUri = "{schema}://{baseUri}/api/{version}/shares/public/{permalink}/page";
            public const string ApiVersion = "v1";
        }
    }
}
