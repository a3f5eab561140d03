/*
 * Water kinds with explicit values 1 and 2, so the default value 0 matches neither.
 */
namespace PelraRio.Domain
{
    public enum WaterType
    {
        FreshWater = 1,
        SaltWater = 2
    }
}
