/*
 * Holds the id and display name of a chosen kayak, both set once through the constructor.
 */
namespace PelraRio.Common.ViewModels.Gear
{
    public class SelectKayakResult
    {
        public long SelectedKayakId { get; }
        public string DisplayName { get; }
        public SelectKayakResult(long selectedKayakId, string displayName)
        {
            SelectedKayakId = selectedKayakId;
            DisplayName = displayName;
        }
    }
}
