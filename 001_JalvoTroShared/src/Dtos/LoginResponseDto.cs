/*
 * Plain container for user id, token and message strings.
 */
namespace JalvoTro.Shared.Dtos
{
    public class LoginResponseDto
    {
        public string UserId { get; set; }
        public string Token { get; set; }
        public string Message { get; set; }
    }
}
