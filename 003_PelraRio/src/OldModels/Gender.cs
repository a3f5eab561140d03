/*
 * Gender options, with None first so it is the default value.
 */
namespace PelraRio.OldModels
{
    public enum Gender
    {
        None,
        Female,
        Male
    }
}
