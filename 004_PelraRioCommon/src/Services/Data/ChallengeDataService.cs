/*
 * Reads challenge tournaments and the user's participation rows from local repositories and maps
 * them into domain Challenge and Participation objects. Accepting or giving up a challenge writes
 * a Participant row flagged for sync and queues it with the uploader. Progress is recomputed by
 * counting catch waypoints inside each challenge's date window; the result is written back to the
 * participant row, and newly completed challenges are announced through the messenger. An async
 * lock lets only one batch update run at a time, and a per-challenge lock keeps UpdateProgress for
 * the same challenge id from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Extensions;
using PelraRio.Common.Services.Sync;
using PelraRio.Domain;
using PelraRio.Domain.Tournaments;
using PelraRio.LocalStorage.Models.Tournaments;
using PelraRio.LocalStorage.Repository;
using PelraRio.LocalStorage.Repository.Tournaments;
using MvvmCross.Plugin.Messenger;
using Nito.AsyncEx;
using Tournament = PelraRio.LocalStorage.Models.Tournaments.Tournament;

namespace PelraRio.Common.Services.Data
{
	public class ChallengeDataService
	{
		/// <summary>
		/// Only completion challenges are loaded, and UpdateProgress rejects any other tournament
		/// type.
		/// </summary>
		private static readonly TournamentType[] _challengeTypes = new[] { TournamentType.CompletionChallenge, };

		private readonly TournamentRepository _tournamentRepository;
		private readonly ParticipantRepository _participantRepository;
		private readonly WaypointRepository _waypointRepository;
		private readonly ICatchRepository _catchRepository;
		private readonly IMvxMessenger _messenger;
		private readonly DataUploadService _uploader;

		/// <summary>
		/// A second call to UpdateInProgressChallenges waits here until the first run finishes.
		/// </summary>
		private readonly AsyncLock _updateAllLock = new AsyncLock();
		/// <summary>
		/// Keyed by challenge Id, so progress updates for different challenges can run at the same
		/// time while updates for one challenge run one after another.
		/// </summary>
		private readonly AsyncLocker<long> _updateChallengeLocker = new AsyncLocker<long>();

		public ChallengeDataService(TournamentRepository tournamentRepository, ParticipantRepository participantRepository, WaypointRepository waypointRepository, ICatchRepository catchRepository, IMvxMessenger messenger, DataUploadService uploader)
		{
			_tournamentRepository = tournamentRepository ?? throw new ArgumentNullException(nameof(tournamentRepository));
			_participantRepository = participantRepository ?? throw new ArgumentNullException(nameof(participantRepository));
			_waypointRepository = waypointRepository ?? throw new ArgumentNullException(nameof(waypointRepository));
			_catchRepository = catchRepository ?? throw new ArgumentNullException(nameof(catchRepository));
			_messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
			_uploader = uploader ?? throw new ArgumentNullException(nameof(uploader));
		}

		/// <summary>
		/// Returns challenges that are active, not deleted and not yet ended, so challenges that
		/// have not started are included as well.
		/// </summary>
		public ServiceResult<IReadOnlyCollection<Challenge>> GetActiveChallenges()
		{
			try
			{
				var query = _tournamentRepository.GetByType(_challengeTypes);
				if (query.Failure)
					return ServiceResult<IReadOnlyCollection<Challenge>>.IsFailure(query);

				// Date keeps the local calendar day at midnight, so a challenge whose stored End
				// ticks equal today's midnight still counts as not ended.
				var today = DateTimeOffset.Now.Date;
	
				var filtered = query.Payload.Where(c => c.IsActive && c.Deleted.HasValue == false && c.End >= today.Ticks);
				// Start and End are parsed from their string fields while mapping; a parse error
				// is caught below and returned as a failure carrying the exception message.
				var mapped = ToChallenge(filtered).ToList();
	
				return ServiceResult<IReadOnlyCollection<Challenge>>.IsSuccess(mapped);
			}
			catch (Exception ex)
			{
				return ServiceResult<IReadOnlyCollection<Challenge>>.IsFailure(ex.Message);
			}
		}

		/// <summary>
		/// Loads every challenge-type tournament, applies the caller's date rule, and only then
		/// keeps the requested ids; an empty id array gives an empty success.
		/// </summary>
		private ServiceResult<IReadOnlyCollection<Challenge>> GetChallengesByStateAndId(long[] challengeIds, Func<Tournament, bool> dateFilter)
		{
			try
			{
    			var query = _tournamentRepository.GetByType(_challengeTypes);
				if (query.Failure)
					return ServiceResult<IReadOnlyCollection<Challenge>>.IsFailure(query);

				var filtered = query.Payload.Where(c => c.IsActive && c.Deleted.HasValue == false && dateFilter(c));
				var mapped = ToChallenge(filtered).ToList();
				// Every matching tournament is parsed before the id filter, so one unparsable date
				// fails the whole call even if its id was not requested.
				return ServiceResult<IReadOnlyCollection<Challenge>>.IsSuccess(mapped.Where(c => challengeIds.Contains(c.Id)).ToArray());
			}
			catch (Exception ex)
			{
				return ServiceResult<IReadOnlyCollection<Challenge>>.IsFailure(ex.Message);
			}
		}

		internal ServiceResult<IReadOnlyCollection<Challenge>> GetLiveChallenges(long[] challengeIds)
		{
			var todayTicks = DateTimeOffset.Now.Date.Ticks;
			// Today's ticks are captured once, so the filter uses one fixed boundary; a challenge
			// starting exactly at today's midnight is live, not upcoming.
			return GetChallengesByStateAndId(challengeIds, c => c.Start <= todayTicks && c.End >= todayTicks);
		}

		internal ServiceResult<IReadOnlyCollection<Challenge>> GetEndedChallenges(long[] challengeIds)
		{
			var todayTicks = DateTimeOffset.Now.Date.Ticks;
			// Ended means the stored End lies before today's midnight, so a challenge ending today
			// is still live.
			return GetChallengesByStateAndId(challengeIds, c => c.End < todayTicks);
		}

		internal ServiceResult<IReadOnlyCollection<Challenge>> GetUpcomingChallenges(long[] challengeIds)
		{
			var todayTicks = DateTimeOffset.Now.Date.Ticks;
			// Upcoming starts strictly after today's midnight, which keeps it disjoint from the
			// live filter.
			return GetChallengesByStateAndId(challengeIds, c => c.Start > todayTicks);
		}

		public ServiceResult<IReadOnlyCollection<Participation>> GetParticipatingChallenges(CancellationToken cancellationToken = new CancellationToken())
		{
			var participatingQuery = _participantRepository.GetAll();
			if (participatingQuery.Failure)
				return ServiceResult<IReadOnlyCollection<Participation>>.IsFailure(participatingQuery);

			var participating = participatingQuery.Payload;
			// Given-up participations are left out of the tournament lookup and of the mapping
			// below.
			var ids = participating.Where(p => p.Deleted.HasValue == false).Select(p => p.TournamentId).ToList();

			// Only tournaments for participations that have not been given up are looked up.
			var challengesQuery = _tournamentRepository.GetByServerIds(ids);
			if (challengesQuery.Failure)
				return ServiceResult<IReadOnlyCollection<Participation>>.IsFailure(challengesQuery);

			var challenges = challengesQuery.Payload;

			// Each participant is matched to its tournament with Single, which throws if the
			// tournament is missing from the loaded set or appears twice; there is no catch here,
			// so the exception reaches the caller.
			var mapped = ToParticipation(participating.Where(p => p.Deleted.HasValue == false), challenges).ToList();
			return ServiceResult<IReadOnlyCollection<Participation>>.IsSuccess(mapped);
		}

		/// <summary>
		/// Compares calendar days only, so a challenge can still be accepted on its last day.
		/// </summary>
		public ServiceResult Accept(Challenge challenge)
		{
			var now = DateTimeOffset.Now;
			var today = now.Date;
	
			if (challenge.End.Date < today)
				return ServiceResult.IsFailure("Challenge has ended.");

			var participantQuery = _participantRepository.GetByTournamentId(challenge.Id);
			if (participantQuery.Failure) return participantQuery.ToServiceResult();

			var participant = participantQuery.Payload;

			// An existing row means the user joined before; a row that was given up is revived
			// rather than duplicated.
			if (participant != null)
			{
				if (participant.Deleted == null)
					return ServiceResult.IsSuccess(); // Already accepted.

				// Clearing both the tick and text forms of Deleted restores the participation, and
				// ShouldSync marks it for upload.
				participant.Deleted = null;
				participant.DeletedDto = null;
				participant.LastUpdated = now.Ticks;
				participant.LastUpdatedDto = now.ToStringWithMs();
				participant.ShouldSync = true;

				var updateParticipantQuery = _participantRepository.Update(participant);
				if (updateParticipantQuery.Failure) return updateParticipantQuery;

				_uploader.Enqueue(participant);
				return ServiceResult.IsSuccess();
			}
			else
			{
				// First acceptance creates a row with created and updated stamps taken from the
				// same moment.
				participant = new Participant
				{
					TournamentId = challenge.Id,
					ShouldSync = true,
					Created = now.Ticks,
					CreatedDto = now.ToStringWithMs(),
					LastUpdated = now.Ticks,
					LastUpdatedDto = now.ToStringWithMs(),
				};

				var insertParticipantQuery = _participantRepository.Insert(participant);
				if (insertParticipantQuery.Failure) return insertParticipantQuery.ToServiceResult();

				// The id returned by the insert is set before queuing so the uploaded entity
				// carries its local key.
				participant.Id = insertParticipantQuery.Payload;

				_uploader.Enqueue(participant).Ignore();
				return ServiceResult.IsSuccess();
			}
		}

		internal ServiceResult<int> GetAcceptedCount()
		{
			return _participantRepository.GetAcceptedCount();
		}

		/// <summary>
		/// Unlike Accept, the full End timestamp is compared with the current moment rather than
		/// comparing calendar days.
		/// </summary>
		public ServiceResult GiveUp(Challenge challenge)
		{
			var now = DateTimeOffset.Now;
	
			if (challenge.End < now)
				return ServiceResult.IsFailure("Challenge has ended.");

			var participantQuery = _participantRepository.GetByTournamentId(challenge.Id);
			if (participantQuery.Failure) return participantQuery.ToServiceResult();

			var participant = participantQuery.Payload;

			// Giving up with no row, or a row already given up, succeeds without writing anything.
			if (participant == null || participant.Deleted.HasValue)
				return ServiceResult.IsSuccess();

			// A completed participation cannot be given up.
			if (participant.Completed != null)
				return ServiceResult.IsFailure("Challenge is completed.");

			participant.LastUpdated = now.Ticks;
			participant.LastUpdatedDto = now.ToStringWithMs();
			// Giving up is a soft delete: Deleted reuses the LastUpdated stamp so both fields
			// record the same moment.
			participant.Deleted = participant.LastUpdated;
			participant.DeletedDto = participant.LastUpdatedDto;
			participant.ShouldSync = true;

			var updateParticipantQuery = _participantRepository.Update(participant);
			if (updateParticipantQuery.Failure) return updateParticipantQuery;

			_uploader.Enqueue(participant).Ignore();
			return ServiceResult.IsSuccess();
		}

		/// <summary>
		/// Update progress for all challenges the user is participating in that have not yet been completed.
		/// </summary>
		public async Task UpdateInProgressChallenges(CancellationToken cancelToken = new CancellationToken())
		{
			using (await _updateAllLock.LockAsync())
			{
				try
				{
					// Given-up participations are already excluded by this call.
					var getQuery = GetParticipatingChallenges();
					if (getQuery.Failure)
					{
						LoggingService.LogServiceResult(getQuery);
						return;
					}

					var participations = getQuery.Payload;

					var today = DateTimeOffset.Now.Date;
					// Date-only comparison keeps challenges on their first and last days.
					var active = participations.Where(c => c.Challenge.Start.Date <= today && c.Challenge.End.Date >= today);

					var completedList = new List<Participation>();
					foreach (var participation in active)
					{
						var challenge = participation.Challenge;

						// Participations are processed one at a time; a failure is logged and the
						// loop moves on to the next.
						var updateQuery = await UpdateProgress(participation, cancelToken);
						if (updateQuery.Failure)
						{
							LoggingService.LogServiceResult(updateQuery, $"Failed to check progress for challenge {challenge.Id}");
							continue;
						}

						var completed = updateQuery.Payload;
						// True only when this run newly completed the challenge, so a challenge
						// completed earlier is not reported again.
						if (completed)
						{
							LoggingService.LogChallengeCompleted(challenge.Id, challenge.Name);
							completedList.Add(participation);
						}
						else if (participation.CompletionPercent < 1d &&
						         Math.Round(participation.CompletionPercent, 2) >= 0.2)
						{
							// Logged on every run while the rounded percent is at least 20 and
							// below 100; for example 0.196 rounds to 0.2 and is logged, while
							// 0.194 is not.
							LoggingService.LogChallengeProgress(challenge.Id, challenge.Name, 20);
						}
					}

					if (completedList.Any())
					{
						// One message carries all challenges completed in this run.
						_messenger.Publish(new ChallengeCompletedMessage(this, completedList));
					}
				}
				catch (OperationCanceledException)
				{
		
				}
				catch (Exception ex)
				{
					LoggingService.LogException(ex, "Failed to update in-progress challenges");
				}
			}
		}

		/// <summary>
		/// Recounts catches in the challenge window, updates the domain participation in place,
		/// saves it to the participant row and queues it for upload; the result tells whether this
		/// call completed the challenge.
		/// </summary>
		public async Task<ServiceResult<bool>> UpdateProgress(Participation domainParticipation, CancellationToken cancelToken = new CancellationToken())
		{
			var challenge = domainParticipation.Challenge;

			// Acquired before the try, so a cancelled wait throws without reaching the release in
			// finally.
			await _updateChallengeLocker.LockAsync(challenge.Id, cancelToken);

			try
			{
				var getParticipationQuery = _participantRepository.GetByTournamentId(challenge.Id);
				if (getParticipationQuery.Failure)
					return ServiceResult<bool>.IsFailure(getParticipationQuery.FailureMessage);

				var participation = getParticipationQuery.Payload;

				// No participant row means the user never accepted, so there is nothing to update.
				if (participation == null)
					return ServiceResult<bool>.IsSuccess(false);

				var now = DateTimeOffset.Now;
				var today = now.Date;

				// Repeats the caller's date window check because this method is public and can be
				// called directly.
				if (today < challenge.Start.Date || today > challenge.End.Date)
					return ServiceResult<bool>.IsSuccess(false); // Ignore not started or ended challenges.

				if (challenge.TournamentType != TournamentType.CompletionChallenge)
					return ServiceResult<bool>.IsFailure($"Unsupported tournament type {challenge.TournamentType}");

				// Guards the division below; a zero target would otherwise give Infinity or NaN.
				if (challenge.TargetCatchCount == 0)
					return ServiceResult<bool>.IsFailure($"Invalid target catch count for tournament ID {challenge.Id}");

				// Null when the participation was never completed, false when it was; a later true
				// is only taken in the null case.
				var completed = domainParticipation.Completed == null ? (bool?)null : false;

				var start = challenge.Start.Date.Ticks;
				// Example: a challenge ending on the 10th searches up to midnight starting the
				// 11th, so catches made on the 10th count.
				var end = (challenge.End.Date + TimeSpan.FromDays(1)).Ticks; // Add 1 day so the last day is inclusive, not start of day.

				// Counts every catch waypoint the repository returns for the window.
				var getCatchesQuery = _catchRepository.CatchWaypointsInTimespan(start, end);
				if (getCatchesQuery.Failure)
					return ServiceResult<bool>.IsFailure(getCatchesQuery.FailureMessage);

				// Example: 3 catches against a target of 5 give 0.6; 7 against 5 give 1.4, which
				// is then capped to 1.
				domainParticipation.CompletionPercent = getCatchesQuery.Payload.Count() / (double)challenge.TargetCatchCount; // Find the percent completion.
				domainParticipation.CatchWaypointIds = getCatchesQuery.Payload.Select(w => w.Id).ToArray();

				if (domainParticipation.CompletionPercent >= 1)
				{
					domainParticipation.CompletionPercent = 1;
					// Completed is set to the current time on every run where the target is
					// reached, including runs after the first completion.
					domainParticipation.Completed = now;
					// Example: first completion turns null into true; an earlier completion leaves
					// false, so the caller does not report it again.
					completed = completed ?? true;
				}
				else
				{
					completed = false;
				}

				// Copies the recomputed values back onto the storage row in both tick and text
				// forms and flags it for sync.
				participation.CatchWaypoints = domainParticipation.CatchWaypointIds.ToList();
				participation.CompletionPercent = domainParticipation.CompletionPercent;
				participation.Completed = domainParticipation.Completed?.Ticks;
				participation.CompletedDto = domainParticipation.Completed?.ToStringWithMs();

				participation.LastUpdated = now.Ticks;
				participation.LastUpdatedDto = now.ToStringWithMs();
				participation.ShouldSync = true;
				var updateParticipantQuery = _participantRepository.Update(participation);
				if (updateParticipantQuery.Failure)
					return ServiceResult<bool>.IsFailure(updateParticipantQuery.FailureMessage);

				_uploader.Enqueue(participation).Ignore();

				// Both branches above assign completed, so Value has a value here.
				return ServiceResult<bool>.IsSuccess(completed.Value);
			}
			catch (Exception ex)
			{
				return ServiceResult<bool>.IsFailure(ex.Message);
			}
			finally
			{
				// Released in finally so an early return or exception frees the id for later
				// calls.
				await _updateChallengeLocker.ReleaseAsync(challenge.Id);
			}
		}

		/// <summary>
		/// Loads catches between the challenge's first midnight and the midnight after its last
		/// day; a failed query yields an empty sequence.
		/// </summary>
		public IEnumerable<IWaypointForDrawing> GetQualifyingCatches(Challenge challenge)
		{
			// Begins at start and ended by end of day.
			var start = challenge.Start.Date.Ticks;
			var end = (challenge.End.Date + TimeSpan.FromDays(1)).Ticks; // Add 1 day so the last day is inclusive, not start of day.

			var getCatchesQuery = _waypointRepository.GetCatchesInTimespan(start, end);
			if (getCatchesQuery.Failure)
				return Enumerable.Empty<IWaypointForDrawing>();

			var catches = getCatchesQuery.Payload;

			// The mapping is lazy and runs each time the caller enumerates the result.
			return catches.Select(c => c.ToDomain());
		}

		private static Participation[] ToParticipation(IEnumerable<Participant> participations, IEnumerable<Tournament> challenges)
		{
			return participations.Select(p => ToParticipation(p, challenges.Single(c => c.Id == p.TournamentId))).ToArray();
		}

		/// <summary>
		/// Completed is parsed from its text form, and a null text stays null.
		/// </summary>
		private static Participation ToParticipation(Participant participant, Tournament model)
		{
			return new Participation
			{
				Completed = participant.CompletedDto?.ToNullableDto(),
				CompletionPercent = participant.CompletionPercent,
				CatchWaypointIds = participant.CatchWaypoints.SafeToArray(),
				ChallengeId = model.Id,
				Challenge = ToChallenge(model),
			};
		}

		private static Challenge[] ToChallenge(IEnumerable<Tournament> models)
		{
			return models.Select(m => ToChallenge(m)).ToArray();
		}

		/// <summary>
		/// Start and End are parsed from their text fields with invariant culture; a malformed
		/// value throws to the caller.
		/// </summary>
		private static Challenge ToChallenge(Tournament model)
		{
			return new Challenge
			{
				Description = model.Description,
				RewardsDescription = model.RewardsDescription,
				End = DateTimeOffset.Parse(model.EndDto, CultureInfo.InvariantCulture),
				Id = model.Id,
				ImageUrl = model.ImageUrl,
				Name = model.Name,
				Participants = model.Participants,
				Start = DateTimeOffset.Parse(model.StartDto, CultureInfo.InvariantCulture),
				TournamentType = model.TournamentType,
				TargetCatchCount = model.TargetCatchCount,
			};
		}

		/// <summary>
		/// A missing participant row ends in the catch block and comes back as a failure result.
		/// </summary>
		public ServiceResult<Participation> GetUserChallengeDetails(in long challengeId)
		{
			try
			{
				var participantQuery = _participantRepository.GetByTournamentId(challengeId);
				if (participantQuery.Failure)
				{
					return ServiceResult<Participation>.IsFailure(participantQuery.FailureMessage);
				}

				var participant = participantQuery.Payload;

				var tournamentQuery = _tournamentRepository.Get(challengeId);
				if (tournamentQuery.Failure)
				{
					return ServiceResult<Participation>.IsFailure(tournamentQuery);
				}

				var tournament = tournamentQuery.Payload;

				var model = ToParticipation(participant, tournament);
				return ServiceResult<Participation>.IsSuccess(model);
			}
			catch (Exception ex)
			{
				return ServiceResult<Participation>.IsFailure($"Failed to get challenge details {challengeId}", ex);
			}
		}

		/// <summary>
		/// Looks up a single tournament and maps it without the date or activity filters used
		/// elsewhere.
		/// </summary>
		public ServiceResult<Challenge> GetChallengeDetails(in int challengeId)
		{
			try
			{
				var tournamentQuery = _tournamentRepository.Get(challengeId);
				if (tournamentQuery.Failure)
				{
					return ServiceResult<Challenge>.IsFailure(tournamentQuery);
				}

				var tournament = tournamentQuery.Payload;

				var model = ToChallenge(tournament);
				return ServiceResult<Challenge>.IsSuccess(model);
			}
			catch (Exception ex)
			{
				return ServiceResult<Challenge>.IsFailure($"Failed to get challenge details {challengeId}", ex);
			}
		}

		/// <summary>
		/// Maps every tournament the repository returns for the ids, without filtering by type or
		/// state.
		/// </summary>
		public ServiceResult<Challenge[]> GetChallengeDetails(IReadOnlyCollection<long> challengeIds)
		{
			try
			{
				var tournamentsQuery = _tournamentRepository.GetByServerIds(challengeIds);
				if (tournamentsQuery.Failure)
				{
					return ServiceResult<Challenge[]>.IsFailure(tournamentsQuery);
				}

				var tournaments = tournamentsQuery.Payload;

				var model = ToChallenge(tournaments);
				return ServiceResult<Challenge[]>.IsSuccess(model);
			}
			catch (Exception ex)
			{
				return ServiceResult<Challenge[]>.IsFailure($"Failed to get challenge details {challengeIds}", ex);
			}
		}
	}
}
