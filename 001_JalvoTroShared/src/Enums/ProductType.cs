/*
 * Product kinds from Service at zero through Pack at three.
 */
namespace JalvoTro.Shared.Enums
{
    public enum ProductType
    {
        Service=0,
        Good,
        Bundle,
        Pack
    }
}
