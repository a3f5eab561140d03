/*
 * Shows a nullable length in inches, with a dash when no length is set.
 */
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.FishMode.CatchFish
{
    public class CatchFishLengthItem : CatchFishItem<decimal?>
    {
        public CatchFishLengthItem(decimal? fieldValue, IMvxCommand selectItemCommand) : base("Length: ", fieldValue, selectItemCommand)
        {
        }

        protected override string ConvertToString()
        {
            if (_fieldValue.HasValue)
                return $"{_fieldValue} inches";
            else
                return "—";
                    }
    }
}
