/*
 * SMTP settings for outgoing mail: host, port, login credentials and the default sender. Port 587
 * is the standard mail submission port, and the default From address is the same string as the
 * login user name.
 */
namespace JalvoTro.Web.Api.Models.Constants
{
    public static partial class Constants
    {
        public static class EmailConfig
        {
            public const string EmailHost = "smtp.gmail.com";
            public const int Port = 587;

            public const string UserName = "noreply@mailer.example";
            public const string Password = "<EMAIL_PASSWORD>";
            public const string DefaultFromAddress = "noreply@mailer.example";
        }
    }
}
