/*
 * A callback contract with two notifications, each taking an integer snap position.
 */
namespace LorveNex.Droid.UI.Adapter.Gear
{
    public interface ISnapBlockCallback
    {
        void OnBlockSnap(int snapPosition);
        void OnBlockSnapped(int snapPosition);
    }
}
