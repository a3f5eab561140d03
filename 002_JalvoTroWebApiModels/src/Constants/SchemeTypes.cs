/*
 * Authentication scheme name constant, holding the lowercase "basic" scheme.
 */
namespace JalvoTro.Web.Api.Models.Constants
{
    public static partial class Constants
    {
        public static class SchemeTypes
        {
            public const string Basic = "basic";
        }
    }
}
