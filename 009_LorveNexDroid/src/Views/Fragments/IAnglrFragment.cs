/*
 * A contract for fragments that react when a soft back press is passed to them.
 */
namespace LorveNex.Droid.Views.Fragments
{
    public interface IAnglrFragment
    {
        void OnSoftBackPressed();
    }
}
