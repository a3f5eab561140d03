/*
 * Supplies the placeholder text that detail fields show before a value exists.
 */
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.FishMode
{
    public class DefaultItemBase : MvxViewModel
    {
        public const string DefaultValue = "—";
    }
}
