/*
 * Trip types Standard 1 and Universal 2; zero matches neither.
 */
namespace JalvoTro.Shared.Enums
{
    public enum TripTypes
    {
        Standard = 1,
        Universal
    }
}
