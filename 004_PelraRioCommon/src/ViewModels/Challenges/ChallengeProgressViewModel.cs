/*
 * Holds the bindable state of a challenge progress display. This covers target and current catch
 * counts, completion percentage, bar colour, label text and a view-catches command, all raising
 * change notifications through SetProperty. Nothing here computes those values; they are assigned
 * from outside. GetProgressColor is a static helper that picks a bar colour from a challenge and
 * the user's participation.
 */
using System;
using JalvoTro.Web.Api.Models.Tournaments;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Trips;
using PelraRio.Domain.Tournaments;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Esri.ArcGISRuntime.Geometry;
using PelraRio.Domain;
using MvvmCross;
using static PelraRio.Common.Services.Media.MediaService;
using MvvmCross.Plugin.Location;
using JalvoTro.Shared.Enums;
using System.Drawing;
using PelraRio.Common.Services.Data;

namespace PelraRio.Common.ViewModels.Challenges
{
    public class ChallengeProgressViewModel :
        ViewModelBase
    {
        #region Fields       
        private bool _showViewCatchesButton;
        private int _targetCatchCount;
        private int _currentCatchCount;
        private double _completionPercent;
        private Color _progressBarColor;
        private string _countLabelText;
        #endregion

        #region Bindable Properties

        public MvvmCross.Commands.MvxAsyncCommand ViewCatchesCommand { get; set; }
        public bool ShowViewCatchesButton { get => _showViewCatchesButton; set => SetProperty(ref _showViewCatchesButton, value); }
        public int TargetCatchCount { get => _targetCatchCount; set => SetProperty(ref _targetCatchCount, value); }
        public int CurrentCatchCount { get => _currentCatchCount; set => SetProperty(ref _currentCatchCount, value); }
        public double CompletionPercent { get => _completionPercent; set => SetProperty(ref _completionPercent, value); }
        public Color ProgressBarColor { get => _progressBarColor; set => SetProperty(ref _progressBarColor, value); }
        public string CountLabelText { get => _countLabelText; set => SetProperty(ref _countLabelText, value); }

        #endregion
        /// <summary>
        /// Tests in order: completion of 1 or more gives LiveColor. Otherwise, if today's local
        /// date is after the end date, it gives EndedColor (isChallengeStarted holds exactly that);
        /// if not, NotStartedColor. A null participant makes the first test false through the
        /// lifted comparison. For example, CompletionPercent 0.5 with the end date yesterday yields
        /// EndedColor.
        /// </summary>
        public static Color GetProgressColor(Challenge challenge, Participation participant)
        {          
            var isChallengeStarted = DateTimeOffset.Now.Date > challenge.End.Date;

            return participant?.CompletionPercent >= 1
                            ? Tournament.LiveColor
                            : isChallengeStarted
                                    ? Tournament.EndedColor
                                    : Tournament.NotStartedColor;
        }
    }
}
