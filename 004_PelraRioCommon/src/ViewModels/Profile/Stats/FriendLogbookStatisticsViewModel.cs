/*
 * Logbook statistics section for a profile: trip and catch counts, a catches-per-trip ratio label,
 * up to four named lures and a pie chart of lure usage. Assigning LureBreakdown drives most of it.
 * The setter sorts the entries, fills the four lure text and visibility properties, and rebuilds
 * the pie in PlotModel. An EmptyStateStatsViewModel shares the same action-sheet interaction, and
 * its message depends on whether the viewer owns the profile. HasLureBreakdownData follows whether
 * the top lure row is visible.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using OxyPlot;
using OxyPlot.Series;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.Common.Style;
using PelraRio.Common.Models.Interaction;

namespace PelraRio.Common.ViewModels.Profile.Stats
{
    public class FriendLogbookStatisticsViewModel : MvxViewModel
    {
        public IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

        public MvxInteraction<ActionSheetAction> ActionSheetInteraction { get; set; }
        public EmptyStateStatsViewModel EmptyStateStatsViewModel { get; private set; }

        private string _topLureText;
        private string _secondLureText;
        private string _thirdLureText;
        private string _fourthLureText;
        /// <summary>
        /// All four lure rows start hidden. SetDataPoints only ever sets these flags to false, one
        /// per entry, for at most four entries.
        /// </summary>
        private bool _hideTopLureBait = true;
        private bool _hideSecondLureBait = true;
        private bool _hideThirdLureBait = true;
        private bool _hideFourthLureBait = true;
        private LureBreakdownViewModel[]? _lureBreakdown;
        /// <summary>
        /// Starts as an empty PlotModel, so SetDataPoints can clear and reuse it without a null
        /// check.
        /// </summary>
        private PlotModel _plotModel = new PlotModel();
        private bool IsSelf { get; }

        public string? CatchToTripRatioLabelText => "Catch to Trip Ratio";
        public string? LureBreakdownText => "Lure Breakdown";
        public string? TripHistoryText => "Trip History";
        public string? CatchHistoryText => "Catch History";

        public FriendLogbookStatisticsViewModel(bool isSelf, MvxInteraction<PelraRio.Common.Models.Interaction.ActionSheetAction> actionSheetInteraction)
        {
            IsSelf = isSelf;
            ActionSheetInteraction = actionSheetInteraction;
            // NoLureBreakdownLabel reads IsSelf, so IsSelf has to be assigned before the empty
            // state is built here.
            EmptyStateStatsViewModel = new EmptyStateStatsViewModel()
            {
                Title = LureBreakdownText,
                Message = NoLureBreakdownLabel,
                ActionSheetInteraction = actionSheetInteraction
            };
        }

        #region ViewModel Properties

        #region Lure Breakdown
        public string? TopLureText
        {
            get => _topLureText;
            set => SetProperty(ref _topLureText, value); }

        public string? SecondLureText
        {
            get => _secondLureText;
            set => SetProperty(ref _secondLureText, value);
        }

        public string? ThirdLureText
        {
            get => _thirdLureText;
            set => SetProperty(ref _thirdLureText, value);
        }

        public string? FourthLureText
        {
            get => _fourthLureText;
            set => SetProperty(ref _fourthLureText, value);
        }

        public bool HideTopLureBait
        {
            get => _hideTopLureBait;
            set
            {
                SetProperty(ref _hideTopLureBait, value);
                // HasLureBreakdownData is the negation of this flag, so it is raised alongside it.
                RaisePropertyChanged(() => HasLureBreakdownData);
            }
        }

        public bool HideSecondLureBait
        {
            get => _hideSecondLureBait;
            set => SetProperty(ref _hideSecondLureBait, value);
        }

        public bool HideThirdLureBait
        {
            get => _hideThirdLureBait;
            set => SetProperty(ref _hideThirdLureBait, value);
        }

        public bool HideFourthLureBait
        {
            get => _hideFourthLureBait;
            set => SetProperty(ref _hideFourthLureBait, value);
        }

        #endregion Lure Breakdown

        #region Trip History
        public int Trips { get; set; }
        public int Catches { get; set; }
        public LureBreakdownViewModel[]? LureBreakdown
        {
            get => _lureBreakdown;
            set
            {
                // The chart is rebuilt from the incoming array before the field is stored, and
                // PlotModel is raised afterward so the view redraws. A null array makes the sort
                // inside SetDataPoints throw; that exception is caught and logged, and the chart
                // is left cleared.
                SetDataPoints(value);
                SetProperty(ref _lureBreakdown, value);
                RaisePropertyChanged(() => PlotModel);
            }
        }
        #endregion Trip History

        #region Catch History
        public TopGearModel? MostSuccessfulUserRig { get; set; }
        public TopGearModel? MostSuccessfulUserGear { get; set; }
        #endregion Catch History

        public PlotModel PlotModel
        {
            get => _plotModel;
            set => SetProperty(ref _plotModel, value);
        }

        #region Calculated Properties
        /// <summary>
        /// Zero trips gives "0:0". Otherwise catches per trip is rounded to one decimal. For 3
        /// catches over 10 trips the ratio is 0.3, shown as ".3:1" with the leading zero trimmed.
        /// For 1 over 30 it rounds to 0.0, giving "0:1". For 7 over 2 the ratio is 3.5, which
        /// Math.Round's default to-even rounding turns into "4:1", while 5 over 2 gives 2.5 and
        /// then "2:1". ToString uses the current culture, so the decimal separator can be a comma.
        /// </summary>
        public string CatchesPerTrip
        {
            get
            {
                if (Trips == 0) return "0:0";
                var ratio = Math.Round((double)Catches / Trips, 1);
                if (ratio < 1 && ratio > 0){
                    return ratio.ToString().TrimStart('0') + ":1";
                }

                return $"{Math.Round(ratio)}:1";
            }
            // Assigned values are discarded; the text always comes from Trips and Catches.
            set { }
        }
        public bool HasLureBreakdownData => !HideTopLureBait;
        /// <summary>
        /// Owners get a prompt to start logging gear, while other viewers get a plain statement.
        /// </summary>
        public string NoLureBreakdownLabel => IsSelf ? "Start logging gear and get a detailed breakdown of your lure usage" : "No gear has been logged";
        #endregion Calculated Properties
        #endregion ViewModel Properties
        public void SetDataPoints(LureBreakdownViewModel[] lureBreakdown)
        {

            try
            {
                PlotModel.Series.Clear();
                PlotModel.Axes.Clear();
                var slice = new PieSeries();
                // The first slice uses Color1, and later cases replace it. Entries past the fourth
                // hit the default case and keep Color4.
                var color = ColorPalette.ChartColors.Color1;
                // Each OrderBy re-sorts the whole sequence, and the sorts are stable, so the last
                // key wins and earlier keys only break ties. The result is every entry not named
                // "Other" first, each group by descending Percentage, and ties by GearType. For
                // example, Other 50, Spoon 30, Jig 30, Fly 20 becomes Jig, Spoon, Fly, Other.
                var sortedLureBreakdown = lureBreakdown
                            .OrderBy(l => l.GearType)
                            .OrderByDescending(l => l.Percentage)
                            .OrderBy(l => l.GearType == "Other")
                            .ToArray();

                // Only the first four entries get a label and a color of their own, but every
                // entry becomes a slice.
                for (var i = 0; i < sortedLureBreakdown.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            TopLureText = sortedLureBreakdown[i].GearType;
                            HideTopLureBait = false;
                            break;
                        case 1:
                            SecondLureText = sortedLureBreakdown[i].GearType;
                            color = ColorPalette.ChartColors.Color2;
                            HideSecondLureBait = false;
                            break;
                        case 2:
                            ThirdLureText = sortedLureBreakdown[i].GearType;
                            color = ColorPalette.ChartColors.Color3;
                            HideThirdLureBait = false;
                            break;
                        case 3:
                            FourthLureText = sortedLureBreakdown[i].GearType;
                            color = ColorPalette.ChartColors.Color4;
                            HideFourthLureBait = false;
                            break;
                        default:
                            break;
                    }

                    // Each slice is unlabeled, sized by Percentage, and filled with the palette
                    // color copied channel by channel.
                    PieSlice pieSlice = new PieSlice("", sortedLureBreakdown[i].Percentage)
                    {
                        IsExploded = false,
                        Fill = OxyColor.FromRgb(color.R, color.G, color.B)
                    };

                    slice.Slices.Add(pieSlice);
                }
                // An empty outside label and zero-length ticks hide the per-slice labels and
                // leader lines, so lure names appear only through the text properties.
                slice.OutsideLabelFormat = "";
                slice.TickHorizontalLength = 0.0;
                slice.TickRadialLength = 0.0;
                PlotModel.PlotAreaBorderColor = OxyColors.Transparent;
                PlotModel.PlotAreaBorderThickness = new OxyPlot.OxyThickness(0);
                PlotModel.Series.Add(slice);
                // Passing true tells OxyPlot the data changed, so it updates before redrawing.
                PlotModel.InvalidatePlot(true);
            } catch (Exception ex)
            {
                // Failures are logged and swallowed, which can leave the lure text properties
                // partly set while the chart stays cleared.
                LoggingService.LogException(ex, "FriendLogbookStatisticsViewModel.SetDataPoints exception building its Plot");
            }
        }

        #region Commands
        /// <summary>
        /// Same privacy notice as EmptyStateStatsViewModel; a new command is built on each read.
        /// </summary>
        public IMvxCommand ShowPrivacyCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    var actions = new List<ActionSheetItem>();

                    var privateDetailsMessage = $"Private Details" + Environment.NewLine + Environment.NewLine + "This data is visible only to you and your friends";
                    var privacyAction = new ActionSheetAction(privateDetailsMessage, string.Empty, () => { }, actions.ToArray());
                    ActionSheetInteraction?.Raise(privacyAction);
                });
            }
        }
        #endregion Commands
    }
}
