/*
 * Payment processors numbered 1 to 4, so zero matches none of them.
 */
namespace JalvoTro.Shared.Enums
{
    public enum PaymentProcessors
    {
        Google = 1,
        Apple,
        Stripe,
        Zaldevan
    }
}
