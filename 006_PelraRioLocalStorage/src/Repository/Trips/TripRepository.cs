/*
 * Reads and updates locally stored trips by passing lambdas, usually with hand-built SQL, to the
 * base repository's Query, GetItem or Count wrappers, which return a ServiceResult. The lookups
 * serve three uses: sync (trips flagged to sync, trips without a server id, trips not fully
 * synced), the paged and filtered logbook list, and statistics such as counts per body of water or
 * per month and total distance. Most statistics treat a trip as completed when Deleted is null and
 * TripEnd is set. When a method post-processes a payload, it first copies any wrapper failure into
 * a result of its own payload type. MarkTripDependenciesDeleted skips the wrappers and works on
 * the connection directly under the shared access lock.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Domain;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Geography;
using Method = PelraRio.Domain.Method;
using Trip = PelraRio.LocalStorage.Models.Trips.Trip;
using ITripForLogbook = PelraRio.LocalStorage.Models.Trips.ITripForLogbook;
using Waypoint = PelraRio.LocalStorage.Models.Waypoint;
using PelraRio.LocalStorage.Models.Trips;
using SQLite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;

namespace PelraRio.LocalStorage.Repository.Trips
{
	/// <summary>
	/// Trip repository keyed by long; among the members here, only MarkTripDependenciesDeleted
	/// writes to the database.
	/// </summary>
	public class TripRepository : SyncRepository<Trip, long>
	{
		/// <summary>
		/// Logbook queries map rows into Trip, so only these columns are populated and the Trip
		/// array is handed back as ITripForLogbook.
		/// </summary>
		private const string _tripForLogbookColumns = "Trips.Id, Trips.Name, TripStartDto, PhotoFileName, TripMode";

		public ServiceResult<Trip[]> GetTripsToSync() => Query(db => db.Table<Trip>().Where(w => w.ShouldSync).ToArray());

		public ServiceResult<Trip> GetTrip(long tripId) => GetItem(db => db.Table<Trip>().First(w => w.Id == tripId));

		/// <summary>
		/// The ids are joined with commas into an IN list, so ids 3 and 7 become "IN (3,7)", and
		/// the matching trips come back ordered by start.
		/// </summary>
		public ServiceResult<Trip[]> GetTrips(IEnumerable<int> tripIds) => Query(db => db.Query<Trip>($"SELECT * FROM Trips WHERE Id IN ({string.Join(",", tripIds)}) ORDER BY TripStart").SafeToArray());

		/// <summary>
		/// Gets the Trip Id of the Trip that is in progress
		/// If multiple trips have no end values - then it returns the one with the most recent start time
		/// </summary>
		public ServiceResult<int?> GetCurrentTripId()
		{
			var tripResult = GetItem(db =>
			{
				// Only TripStart and Id are loaded, which is all the ordering and the returned id
				// need; the owner is matched against the current user id as text.
				var trips = db.Query<Trip>("SELECT TripStart, Id FROM Trips WHERE TripEnd IS NULL AND OwnerId == ?", $"{LoginManager.UserId}");

				if (trips.Any())
				{
					// If for any reason we have more than one trip that is not ended
					// Retrieve the one that has the more recent start time
					return trips.OrderByDescending(t => t.TripStart).First();
				}
				return null;
			});

			if (tripResult.Failure) return ServiceResult<int?>.IsFailure(tripResult.FailureMessage);

			// A null payload means no trip is in progress, which is reported as success with a
			// null id rather than as a failure.
			return ServiceResult<int?>.IsSuccess(tripResult.Payload?.Id);
		}

		/// <summary>
		/// Only the non-null ServerId test runs in SQL; the membership check runs in memory after
		/// materialising, and serverIds is converted to an array again for each row.
		/// </summary>
		public ServiceResult<Trip[]> GetTripsByServerIds(IEnumerable<long> serverIds) => Query(db => db.Table<Trip>().Where(t => t.ServerId != null).ToArray().Where(t => serverIds.ToArray().Contains(t.ServerId.Value)).ToArray());

		public ServiceResult<int[]> GetTripIdsThatHaveNotSynced()
		{
			// Trips that never reached the server have no ServerId; only Id is selected and then
			// projected to an int array.
			var idResult = Query(db => db.Query<Trip>("SELECT Id FROM Trips WHERE ServerId IS NULL").ToArray());
			if (idResult.Failure) return ServiceResult<int[]>.IsFailure(idResult.FailureMessage);
			return ServiceResult<int[]>.IsSuccess(idResult.Payload.Select(t => t.Id).ToArray());
		}

		public ServiceResult<Trip[]> GetTripsNotFullySynced()
		{
			// Only ended trips qualify, and a null IsFullySynced counts the same as false.
			var trips = Query(db => db.Table<Trip>().Where(t => (t.IsFullySynced == false || t.IsFullySynced == null) && t.TripEnd != null).ToArray());
			if (trips.Failure) return ServiceResult<Trip[]>.IsFailure(trips.FailureMessage);
			return ServiceResult<Trip[]>.IsSuccess(trips.Payload);
		}

		public ServiceResult<ITripForLogbook[]> GetCompletedTrips(TripMode? tripMode, int pageSize, int skip)
		{
			// The optional mode test ends in "AND" so it chains into the Deleted condition; with
			// no mode the WHERE starts directly at "Deleted IS NULL". The offset is skip
			// multiplied by pageSize.
			var query = $"SELECT {_tripForLogbookColumns} FROM Trips WHERE {(tripMode.HasValue ? $"TripMode == {(int)tripMode.Value} AND" : string.Empty)} Deleted IS NULL AND TripEnd IS NOT NULL ORDER BY TripStart DESC LIMIT {skip * pageSize}, {pageSize}";

			var getTripResults = Query(db =>
			{
				var trips = db.Query<Trip>(query);
				return trips.ToArray();
			});

			if (getTripResults.Failure) return ServiceResult<ITripForLogbook[]>.IsFailure(getTripResults.FailureMessage);

			// The Trip array is assigned directly through array covariance, with no per-item
			// conversion.
			ITripForLogbook[] tripForLogbooks = getTripResults.Payload;
			return ServiceResult<ITripForLogbook[]>.IsSuccess(tripForLogbooks);
		}

		public ServiceResult<string[]> GetCustomBodiesOfWater()
		{
			var query = $"SELECT CustomBodyOfWater FROM Trips WHERE CustomBodyOfWater IS NOT NULL AND Deleted IS NULL AND TripEnd IS NOT NULL";

			var getTripResults = Query(db =>
			{
				var trips = db.Query<Trip>(query);
				return trips.ToArray();
			});

			if (getTripResults.Failure) return ServiceResult<string[]>.IsFailure(getTripResults.FailureMessage);

			// Names repeat once per trip, so Distinct reduces them to one entry each, using
			// default, case-sensitive string equality.
			var bodyOfWaterNames = getTripResults.Payload.Select(t => t.CustomBodyOfWater).Distinct().ToArray();

			return ServiceResult<string[]>.IsSuccess(bodyOfWaterNames);
		}

		public ServiceResult<int> GetTripCountForBodyOfWater(string customBodyOfWaterName)
		{
			// The name is bound through the ? parameter, so the query text stays the same for
			// every name.
			var query = "SELECT count(1) FROM Trips WHERE CustomBodyOfWater = ? AND Deleted IS NULL AND TripEnd IS NOT NULL";

			return Count(db => db.ExecuteScalar<int>(query, customBodyOfWaterName));
		}

		public ServiceResult<int> GetTripCatchCountForBodyOfWater(string customBodyOfWaterName)
		{
			// Counts non-deleted waypoints with WaypointTypeId 5 that belong to completed,
			// non-deleted trips whose custom body of water matches the name.
			var query = "SELECT count(1) FROM Waypoints INNER JOIN Trips ON Waypoints.TripId = Trips.Id WHERE Waypoints.WaypointTypeId = 5 AND Waypoints.Deleted IS NULL AND Trips.CustomBodyOfWater = ? AND Trips.Deleted IS NULL AND TripEnd IS NOT NULL";

			return Count(db => db.ExecuteScalar<int>(query, customBodyOfWaterName));
		}

		public ServiceResult<int[]> GetBodyOfWaterIds()
		{
			var query = $"SELECT BodyOfWaterId FROM Trips WHERE BodyOfWaterId IS NOT NULL AND Deleted IS NULL AND TripEnd IS NOT NULL";

			var getBodyOfWaterResults = Query(db =>
			{
				var trips = db.Query<Trip>(query);
				return trips.ToArray();
			});

			if (getBodyOfWaterResults.Failure) return ServiceResult<int[]>.IsFailure(getBodyOfWaterResults.FailureMessage);

			// Calling .Value does not throw here because the query already excludes rows with a
			// null BodyOfWaterId.
			var bodyOfWaterIds = getBodyOfWaterResults.Payload.Select(t => t.BodyOfWaterId.Value).Distinct().ToArray();

			return ServiceResult<int[]>.IsSuccess(bodyOfWaterIds);
		}

		public ServiceResult<int> GetTripCountForBodyOfWater(int bodyOfWaterId)
		{
			// nameof ties the column name to the Trip property, and the numeric id is written
			// straight into the text.
			var query = $"SELECT count(1) FROM Trips WHERE {nameof(Trip.BodyOfWaterId)} = {bodyOfWaterId} AND Deleted IS NULL AND TripEnd IS NOT NULL";

			return Count(db => db.ExecuteScalar<int>(query));
		}

		public ServiceResult<int> GetTripCatchCountForBodyOfWater(int bodyOfWaterId)
		{
			var query = $"SELECT count(1) FROM Waypoints INNER JOIN Trips ON Waypoints.TripId = Trips.Id WHERE Waypoints.WaypointTypeId = 5 AND Waypoints.Deleted IS NULL AND Trips.{nameof(Trip.BodyOfWaterId)} = {bodyOfWaterId} AND Trips.Deleted IS NULL AND TripEnd IS NOT NULL";

			return Count(db => db.ExecuteScalar<int>(query));
		}

		/// <summary>
		/// Each optional filter appends a fragment starting with " AND " that follows
		/// "Trips.Deleted IS NULL" in the final query; filters left null add nothing.
		/// </summary>
		public ServiceResult<ITripForLogbook[]> GetTrips(int pageSize, int skip, TripMode? tripMode, Permissions? permissions, Method method = null, Guid[] participants = null, BodyOfWaterFilter bodyOfWaterFilter = null)
		{
			var whereClause = string.Empty;
			var queryArgs = new List<object>();

			if (tripMode.HasValue)
			{
				whereClause += $" AND TripMode = {(int)tripMode.Value}";
			}
			if (permissions.HasValue)
			{
				whereClause += $" AND Permissions = {(int) permissions.Value}";
			}
			if (method != null)
			{
				// TripMethods is only available through the LEFT JOIN in the final query, so this
				// filter depends on that join.
				whereClause += $" AND TripMethods.MethodId = {method.Id}";
			}

			participants = participants.SafeToArray();
			// The participant filter runs as a separate query first, and its trip ids are then fed
			// into the main query.
			if (participants.Any())
			{
				var numParticipants = participants.Length;
				var participantCondition = $"TripParticipants.UserId = '{participants.First()}'";
				foreach (var participant in participants.Skip(1))
				{
					participantCondition += $"or TripParticipants.UserId = '{participant}'";
				}

				var trips = Query(db =>
				{
					// HAVING count(*) = numParticipants keeps only trips that include every listed
					// user: with users A and B, a trip having both yields two matching rows and is
					// kept, while a trip with only A yields one row and is dropped.
					var resultTrips = db.Query<Trip>($"SELECT Trips.Id FROM Trips LEFT JOIN TripParticipants on Trips.Id = TripParticipants.TripId WHERE {participantCondition} GROUP BY Trips.Id HAVING count(*) = {numParticipants}");
					return resultTrips.ToArray();
				});

				if (trips.Failure) return ServiceResult<ITripForLogbook[]>.IsFailure(trips);

				// The ids found by the participant query become an IN list that restricts the main
				// query.
				var tripIds = trips.Payload.Select(t => t.Id.ToString()).Distinct().ToList();

				whereClause += $" AND Trips.Id in ({string.Join(", ", tripIds)})";
			}

			if (bodyOfWaterFilter != null)
			{
				// The branches are checked in order: an explicit "no body of water" wins, then a
				// catalogue id, then a non-blank custom name. A filter object with none of these
				// set adds no condition.
				if (bodyOfWaterFilter.BodyOfWaterIsNull)
				{
					whereClause += " AND BodyOfWaterId IS NULL AND CustomBodyOfWater IS NULL";
				}
				else if (bodyOfWaterFilter.BodyOfWaterId != null)
				{
					whereClause += $" AND BodyOfWaterId = {bodyOfWaterFilter.BodyOfWaterId.Value}";
				}
				else if(!string.IsNullOrWhiteSpace(bodyOfWaterFilter.CustomBodyOfWater))
				{
					// The custom name is bound through a parameter and collected in queryArgs,
					// which are passed with the final query.
					whereClause += " AND CustomBodyOfWater = ?";
					queryArgs.Add(bodyOfWaterFilter.CustomBodyOfWater);
				}
			}

			// The LEFT JOIN on TripMethods gives one row per method, so rows are grouped by trip
			// id to return each trip once. LIMIT
			// takes "offset, count", and skip counts pages: skip 2 with pageSize 20 returns rows
			// 40 to 59.
			var query = $"SELECT {_tripForLogbookColumns} FROM Trips LEFT JOIN TripMethods on Trips.Id = TripMethods.TripId WHERE Trips.Deleted IS NULL {whereClause} GROUP BY Trips.Id ORDER BY TripStart DESC LIMIT {skip * pageSize}, {pageSize}";

			var getTripResults = Query(db =>
			{
				var trips = db.Query<Trip>(query, queryArgs.ToArray());
				return trips.ToArray();
			});

			if (getTripResults.Failure) return ServiceResult<ITripForLogbook[]>.IsFailure(getTripResults.FailureMessage);

			ITripForLogbook[] tripForLogbooks = getTripResults.Payload;
			return ServiceResult<ITripForLogbook[]>.IsSuccess(tripForLogbooks);
		}

		public ServiceResult<int> GetCompletedTripsCount() => Count(db => db.Table<Trip>().Count(t => t.Deleted == null && t.TripEnd != null));

		public ServiceResult<int> GetCompletedTripsCountByMode(TripMode? tripMode) => Count(db => db.Table<Trip>().Count(t => t.Deleted == null && t.TripEnd != null && t.TripMode == (int?)tripMode));

		public ServiceResult<int[]> GetTripCountForLastTwelveMonths()
		{
			// Only TripStartDto is loaded, since the monthly buckets need nothing else.
			var getTripResult = Query(db => db.Query<Trip>("SELECT TripStartDto FROM Trips WHERE Deleted IS NULL AND TripEnd IS NOT NULL").ToArray());

			if (getTripResult.Failure) return ServiceResult<int[]>.IsFailure(getTripResult.FailureMessage);

			// Each trip is bucketed by the year and month of its own stored offset, and the
			// buckets are sorted newest first.
			var tripGroups = getTripResult.Payload.GroupBy(t =>
			{
				var dateTime = DateTimeOffset.Parse(t.TripStartDto, CultureInfo.InvariantCulture);
				return new { dateTime.Year, dateTime.Month };
			}).OrderByDescending(t => new DateTime(t.Key.Year, t.Key.Month, 1));

			// Only the twelve newest months that have trips are kept; months with no trips do not
			// form groups at all.
			var last12Groups = tripGroups.Take(12);
			var last12CompleteGroups = new int[12];
			var i = 0;
			// Index 0 holds the month eleven months before now and index 11 holds the current
			// month, with 0 for any month that has no group. If now is month 3, index 0 is month 4
			// of the previous year.
			for (var monthsAgo = -11; monthsAgo <= 0; i++, monthsAgo++)
			{
				var pastMonth = DateTimeOffset.Now.AddMonths(monthsAgo);
				var group = last12Groups.FirstOrDefault(a => a.Key.Year == pastMonth.Year && a.Key.Month == pastMonth.Month);
				last12CompleteGroups[i] = group?.Count() ?? 0;
			}

			return ServiceResult<int[]>.IsSuccess(last12CompleteGroups.ToArray());
		}

		public ServiceResult<double> GetAllTripsDistance()
		{
			var getTripResult = Query(db => db.Query<Trip>("SELECT Distance FROM Trips WHERE Deleted IS NULL AND TripEnd IS NOT NULL AND Distance IS NOT NULL").ToArray());

			if (getTripResult.Failure) return ServiceResult<double>.IsFailure(getTripResult.FailureMessage);

			// Distance is nullable, but the query excludes nulls, so .Value is always present; an
			// empty result sums to 0.
			return ServiceResult<double>.IsSuccess(getTripResult.Payload.Sum(t => t.Distance.Value));
		}

		/// <summary>
		/// Marks every waypoint of the trip as deleted, but leaves the trip row itself unchanged.
		/// </summary>
		public ServiceResult MarkTripDependenciesDeleted(long tripId)
		{
			try
			{
				// One timestamp is shared by every waypoint, stored both as ticks and as a string
				// with milliseconds.
				var nowOffset = DateTimeOffset.Now;
				var nowOffsetDto = nowOffset.ToStringWithMs();

				// The steps nest in order: timing, then the shared access lock, then the
				// connection, so the lock is held for all reads and writes below.
				using (var stopwatch = new LoggingStopwatch(CallingClassAndMethodName() ?? "", _maxAllowedTime))
				{
					using (AccessLock.Lock())
					{
						using (var database = ZaldevanSQLiteConnection)
						{
							using (stopwatch.WorkingTime)
							{
								// TripId on Waypoint is a nullable int, so the long id is cast to
								// match in the LINQ comparison.
								int? tempTripId = (int) tripId;
								var waypoints = database.Table<Waypoint>().Where(wp => wp.TripId == tempTripId).ToList();
								foreach (var waypoint in waypoints)
								{
									waypoint.Deleted = nowOffset.Ticks;
									waypoint.DeletedDto = nowOffsetDto;

									// A waypoint that never reached the server is only marked deleted
									// locally and is not queued. One already on the server
									// gets a fresh LastUpdated and is queued for sync.
									if (waypoint.ServerId == null)
									{
										waypoint.ShouldSync = false;
									}
									else
									{
										waypoint.LastUpdated = nowOffset.Ticks;
										waypoint.LastUpdatedDto = nowOffsetDto;
										waypoint.ShouldSync = true;
									}
								}

								// All changed waypoints are written in one call, with the second
								// argument running the update as a single transaction.
								database.UpdateAll(waypoints, true);
							}
						}
					}

					return ServiceResult.IsSuccess();
				}
			}
			catch (Exception ex)
			{
				// Any exception is reduced to a failure carrying its message; the using blocks
				// have already released the lock and the connection.
				return ServiceResult.IsFailure(ex.Message);
			}
		}

		public ServiceResult<string[]> GetOwnedMediaNames()
		{
			// Both NULL and empty file names are excluded, and only trips owned by the current
			// user are returned.
			var mediaResults = Query(db => db.Query<Trip>("SELECT PhotoFileName FROM Trips WHERE OwnerId = ? AND Deleted IS NULL AND PhotoFileName IS NOT NULL AND PhotoFileName <> ''", $"{LoginManager.UserId}").ToArray());
			if (mediaResults.Failure) return ServiceResult<string[]>.IsFailure(mediaResults.FailureMessage);

			return ServiceResult<string[]>.IsSuccess(mediaResults.Payload.Select(t => t.PhotoFileName).ToArray());
		}

		public ServiceResult<TripMode[]> GetUsedModes()
		{
			try
			{
				var tripResult = Query(db => db.Query<Trip>($"SELECT DISTINCT TripMode FROM Trips WHERE Deleted IS NULL AND TripEnd IS NOT NULL").ToArray());

				if (tripResult.Failure) return ServiceResult<TripMode[]>.IsFailure(tripResult.FailureMessage);

				// Completed trips can still have a null TripMode, so those rows are skipped before
				// casting to the enum.
				return ServiceResult<TripMode[]>.IsSuccess(tripResult.Payload.Where(t => t.TripMode != null).Select(t => (TripMode)t.TripMode.Value).ToArray());
			}
			catch (Exception ex)
			{
				return ServiceResult<TripMode[]>.IsFailure(ex.Message);
			}
		}

		public ServiceResult<int[]> FilterOutIncompleteTrips(IEnumerable<int> tripIds)
		{
			// Ids that are missing, deleted or not yet ended are dropped from the result.
			var getResult = Query(db => db.Query<Trip>($"SELECT Id FROM Trips WHERE Deleted IS NULL AND TripEnd IS NOT NULL AND Id IN ({string.Join(",", tripIds)})").ToArray());

			if (getResult.Failure) return ServiceResult<int[]>.IsFailure(getResult.FailureMessage);

			return ServiceResult<int[]>.IsSuccess(getResult.Payload.Select(t => t.Id).ToArray());

		}
	}
}
