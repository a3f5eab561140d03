/*
 * A mixed-grid item that reports whether it is double wide.
 */
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.ListItems
{
    public interface IMixedGridItemViewModel
    {
        bool DoubleWide { get; }
    }
}
