/*
 * Presents the details of one challenge for a participant: name, description, dates, catch counts,
 * image and status texts. Prepare copies everything from the Participation and its Challenge, then
 * starts LoadImage without awaiting it, so ImagePath arrives later through its change
 * notification. The text properties are computed on each read from the challenge status, the
 * completion date and the counts. The status text checks completion before it checks ended or
 * upcoming.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Services.Media;
using PelraRio.Domain.Tournaments;
using MvvmCross;
using Nito.AsyncEx;

namespace PelraRio.Common.ViewModels.Challenges
{
    public class UserChallengeDetailsViewModel :
        ChallengeDetailsViewModelBase,
        MvvmCross.ViewModels.IMvxViewModel<Participation>
    {
        private static string PlaceholderImage = "profile";

        public UserChallengeDetailsViewModel(IAppConfig appConfig) : base(appConfig)
        {
			
        }

        public void Prepare(Participation participant)
        {
            Challenge = participant.Challenge;

            TargetCatchCount = Challenge.TargetCatchCount;
            // The count is derived from the percent rather than loaded. A target of 5 at 0.4 gives
            // 2, and at 0.5 gives 2.5, which Math.Round takes to the even value 2.
            CurrentCatchCount = Convert.ToInt32( Math.Round(Challenge.TargetCatchCount * participant.CompletionPercent));
            Completed = participant.Completed;
            CompletionPercent = participant.CompletionPercent;

            Name = Challenge.Name;
            Description = Challenge.Description;
            StartTime = Challenge.Start;
            EndTime = Challenge.End;
            ImageUrl = Challenge.ImageUrl;

            LoadImage().Ignore();
        }

        public string ImageUrl { get; set; }

        /// <summary>
        /// Hidden once the challenge status is Ended, even if the participant completed the
        /// challenge.
        /// </summary>
        public bool ShowShareButton { get => !IsEnded; }

        /// <summary>
        /// Every path ends with ImagePath set. The placeholder is used when ImageUrl is blank, when
        /// the expected file does not exist after the fetch, or when anything throws.
        /// </summary>
        private async Task LoadImage()
        {
            if(string.IsNullOrWhiteSpace(ImageUrl))
            {
                ImagePath = PlaceholderImage;
                return;
            }

            try
            {
                var mediaService = Mvx.IoCProvider.Resolve<MediaService>();

                // The result is not used; only whether a file exists at the path built next
                // decides the image.
                var mediaResult = await mediaService.GetAnglrPhotoData(ImageUrl, ZaldevanMediaType.ChallengeImage);

                // Construct the photo path
                string photoPath = FileManager.GetAnglrDataPath() + '/' + ImageUrl;

                if(File.Exists(photoPath))
                {
                    ImagePath = photoPath;
                }
                else
                {
                    ImagePath = PlaceholderImage;
                }
            }
            catch
            {
                ImagePath = PlaceholderImage;
            }
        }

        public int TargetCatchCount { get; set; }

        public int CurrentCatchCount { get; set; }

        public DateTimeOffset? Completed { get; set; }

        public bool IsCompleted { get => Completed.HasValue; }

        /// <summary>
        /// An upcoming challenge that is neither completed nor ended also counts as in progress
        /// here.
        /// </summary>
        public bool IsInProgress { get => !IsCompleted && !IsEnded; }

        /// <summary>
        /// Reads Challenge, so this property and the ones built on it need Prepare to have run.
        /// </summary>
        public bool IsEnded { get => Challenge.Status == TournamentStatus.Ended; }

        public double CompletionPercent { get; set; }

        private string imagePath;

        public string ImagePath
        {
            get => imagePath;
            set
            {
                imagePath = value;
                // Raised on every set, even when the value is unchanged.
                this.RaisePropertyChanged(() => ImagePath);
            }
        }

        public string Name { get; set; }


        /// <summary>
        /// Varies based on challenge status (not started, in progress, completed, ended)
        /// Not started: Starts on Mar 20, 2019
        /// In progress: Ending on Mar 25, 2019
        /// Completed:  Completed on Mar 26, 2019
        /// Ended:   Ended on Mar 20, 2019
        /// </summary>
        /// <value>The earned date text.</value>
        public string EarnedDateText
        {
            get
            {
                var start = StartTime;
                var end = EndTime;

                // Checked first, so an upcoming challenge always shows its start date. Dates use
                // the "MMM dd, yyyy" pattern in the current culture.
                if (Challenge.Status == TournamentStatus.Upcoming)
                {
                        return $"Starts on {start.ToString("MMM dd, yyyy")}";
                }
                else if (IsCompleted && Completed.HasValue)
                {
                    var completedDate = Completed.Value;
                    return $"Completed on {completedDate.ToString("MMM dd, yyyy")}";
                }
                else if (IsEnded && !IsCompleted)
                {
                        return $"Ended on {end.ToString("MMM dd, yyyy")}";
                }
                else
                {
                        // Reached for a challenge that is under way and not completed, showing its
                        // end date.
                        return $"Ending on {end.ToString("MMM dd, yyyy")}";
                }
            }
        }

		/// <summary>
		/// E.g. You have recorded 2 of 5 catches for this challenge.
		/// </summary>
		/// <value>The earned text.</value>
		public string EarnedText
		{
			get
			{
                // Upcoming is tested before completion here, while StatusText tests completion
                // first.
                if (Challenge.Status == TournamentStatus.Upcoming)
                {
                    return $"This challenge will begin soon.";
                }             
				else if (IsCompleted)
				{
                    return $"You completed the challenge by recording {TargetCatchCount} catches!";
				}
                else if (IsEnded)
                {
                    return $"You recorded {CurrentCatchCount} of {TargetCatchCount} catches for this challenge.";
                }
                else if (CurrentCatchCount == 0)
                {
                    // With no catches yet the encouraging prefix is left off, giving for example
                    // "You have recorded 0 of 5 catches for this challenge."
                    return $"You have recorded {CurrentCatchCount} of {TargetCatchCount} catches for this challenge.";
                }
                else
				{
					return $"Keep it up... You have recorded {CurrentCatchCount} of {TargetCatchCount} catches for this challenge.";
				}
			}
		}

		/// <summary>
		/// Could be challenge status (Open, Started) or Completed if the user finished the challenge
		/// </summary>
		/// <value>The status text.</value>
		public string StatusText
        {
            get
            {
				// Completion outranks every status, so a finished challenge reads
				// "Congratulations!" even after it has ended.
				if (IsCompleted)
				{
                    return "Congratulations!";
				}
				else if(IsEnded)
				{
                    return $"Ended";
				}
                else if(Challenge.Status == TournamentStatus.Upcoming)
				{
                    return "Upcoming";
				}
                else
				{
					return "In Progress";
				}
            }
        }

        public string Description { get; set; }

        public DateTimeOffset StartTime {get; set;}

        public DateTimeOffset EndTime { get; set; }

		public System.Threading.Tasks.TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// Truncates rather than rounds; the CompletionPercent fraction is scaled to a whole
        /// percentage.
        /// </summary>
        public int Progress { get => (int)(CompletionPercent * 100); }
    }
}
