/*
 * Flattens sections into RecyclerView positions by walking the sections from the start on every
 * call. ItemCount sums one header plus the rows of each section, and GetIndexPath finds the
 * section and row a position falls in. GetItemViewType and OnBindViewHolder both rely on
 * GetIndexPath, so subclasses only create and bind headers and items by section and row. The cost
 * of each lookup grows with the number of sections.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter
{
    /// <summary>
    /// A list of sections, each a header row followed by its item rows. Subclasses give the
    /// counts, the items and the holders; positions are turned into index paths here, e.g. with
    /// sections of 2 and 1 items, position 3 is the header of section 1 and 4 its item 0.
    /// </summary>
    public abstract class SectionedRecyclerViewAdapter<T> : MvxRecyclerAdapter
    {
        protected SectionedRecyclerViewAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        /// <summary>
        /// Called again on every test of the loop conditions in ItemCount and GetIndexPath, so it
        /// should be cheap and stable during a layout pass.
        /// </summary>
        public abstract int NumbersOfSections();

        public abstract int RowsInSection(int section);

        public abstract T GetItem(IndexPath indexPath);

        public abstract RecyclerView.ViewHolder OnCreateSectionViewHolder(ViewGroup parent);

        public abstract RecyclerView.ViewHolder OnCreateItemViewHolder(ViewGroup parent);

        public abstract void OnBindSectionViewHolder(RecyclerView.ViewHolder holder, int section);

        public abstract void OnBindItemViewHolder(RecyclerView.ViewHolder holder, IndexPath indexPath);

        public override int ItemCount
        {
            get
            {
                // A section with zero rows still adds one position for its header.
                var count = 0;
                for (var section = 0; section < NumbersOfSections(); section++)
                    count += 1 + RowsInSection(section);
                return count;
            }
        }

        public IndexPath GetIndexPath(int position)
        {
            var first = 0;
            for (var section = 0; section < NumbersOfSections(); section++)
            {
                var rows = RowsInSection(section);
                // For example, with sections of 3 and 0 rows, position 0 is section 0's header and
                // positions 1 to 3 are its items. Position 4 is the header of the empty section 1.
                if (position == first)
                    return new IndexPath { OriginalPosition = position, SectionIndex = section, ItemType = ListItemType.Section };
                // Positions first+1 through first+rows are this section's items, so ItemIndex
                // subtracts the header and all earlier positions. When rows is 0, only the header
                // position can match.
                if (position <= first + rows)
                    return new IndexPath { OriginalPosition = position, SectionIndex = section, ItemIndex = position - first - 1, ItemType = ListItemType.Item };
                // Skips past this section's header and rows to the next section's header position.
                first += 1 + rows;
            }
            // A position at or beyond ItemCount gives null. Callers that read the result's fields
            // must pass a position below ItemCount.
            return null;
        }

        /// <summary>
        /// The ListItemType value becomes the view type, which OnCreateViewHolder compares against
        /// ListItemType.Section.
        /// </summary>
        public override int GetItemViewType(int position) => (int)GetIndexPath(position).ItemType;

        /// <summary>
        /// Any view type other than Section gets an item holder.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            => viewType == (int)ListItemType.Section ? OnCreateSectionViewHolder(parent) : OnCreateItemViewHolder(parent);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The position is mapped again here, so the subclass receives a section index for
            // headers and a full index path for items.
            var indexPath = GetIndexPath(position);
            if (indexPath.ItemType == ListItemType.Section)
                OnBindSectionViewHolder(holder, indexPath.SectionIndex);
            else
                OnBindItemViewHolder(holder, indexPath);
        }
    }
}
