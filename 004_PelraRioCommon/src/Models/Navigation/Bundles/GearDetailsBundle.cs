namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed for a ViewModel to navigate to the GearDetailsBundle View
    /// </summary>
    public class GearDetailsBundle
    {
        /// <summary>
        /// The <see cref="GearItem"/> Id
        /// </summary>
        public int RecordId { get; private set; }

        /// <summary>
        /// Whether or not the user can edit a gear
        /// </summary>
        public bool EditEnabled { get; private set; }

        /// <summary>
        /// Whether or not the user can delete a gear
        /// </summary>
        public bool DeleteEnabled { get; private set; }
        
        /// <summary>
        /// RecordId is an int, while other gear ids in these bundles are long.
        /// </summary>
        public GearDetailsBundle(int recordId, bool editEnabled, bool deleteEnabled)
        {
            RecordId = recordId;
            
            EditEnabled = editEnabled;
            DeleteEnabled = deleteEnabled;
        }
    }
}
