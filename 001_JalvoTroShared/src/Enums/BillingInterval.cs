/*
 * Billing periods with explicit values; Yearly is zero and therefore the default.
 */
namespace JalvoTro.Shared.Enums
{
    public enum BillingInterval
    {
        Yearly=0,
        Monthly=1,
        OneTime=2
    }
}
