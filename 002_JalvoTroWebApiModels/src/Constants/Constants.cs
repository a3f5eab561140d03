/*
 * Query parameter names and link relation values. Constants is partial, so ControllerErrors,
 * EmailConfig, RoleNames, SchemeTypes and Shares below all join this same class.
 */
namespace JalvoTro.Web.Api.Models.Constants
{
    public static partial class Constants
    {
        public static class CommonParameterNames
        {
            public const string PageNumber = "pageNumber";
        }

        public static class CommonLinkRelValues
        {
            public const string All = "all";
            public const string CurrentPage = "currentPage";
        }
    }
}
