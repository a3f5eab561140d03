/*
 * Shows a nullable weight in pounds, with a dash when no weight is set.
 */
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.FishMode.CatchFish
{
    public class CatchFishWeightItem : CatchFishItem<decimal?>
    {
        public CatchFishWeightItem(decimal? fieldValue, IMvxCommand selectItemCommand) : base("Weight: ", fieldValue, selectItemCommand)
        {
        }

        protected override string ConvertToString()
        {
            if (_fieldValue.HasValue)
                return $"{_fieldValue} lbs";
            else
                return "—";
                    }
    }
}
