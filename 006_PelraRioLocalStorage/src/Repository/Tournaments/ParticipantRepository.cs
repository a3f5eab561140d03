/*
 * Stores tournament participants and keeps each participant's caught-waypoint ids in the separate
 * ParticipantCatches table. The GetItem, GetItemEmptyOk and Query overrides fill CatchWaypoints
 * from that table after the base load. The overridden updates, deletes and bulk insert change
 * catch rows around the base row operation. Catch rows are deleted before their participant. They
 * are written only once the participant has a local Id, which a bulk insert recovers by re-reading
 * rows by ServerId. Catch work opens its own connection under AccessLock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using MoreLinq;
using PelraRio.LocalStorage.Models.Tournaments;
using SQLite;

namespace PelraRio.LocalStorage.Repository.Tournaments
{
    public class ParticipantRepository : RepositoryBase<Participant>, ISyncRepository<Participant, long>
    {
        public ServiceResult<Participant> Get(int id)
        {
            // First throws on a missing id; the GetItem override below turns any exception that
            // reaches it into a failure.
            return GetItem(db => db.Table<Participant>().First(mc => mc.Id == id));
        }

        public ServiceResult<Participant[]> GetByServerIds(IReadOnlyCollection<long> allServerIds)
        {
            // The ids are joined into an IN list, so [7, 9] gives IN (7,9). An empty collection
            // gives IN (), which SQLite accepts and which matches nothing. Results pass through
            // the Query override, so CatchWaypoints is filled.
            return Query(db =>
                db.Query<Participant>($"SELECT * FROM Participants WHERE ServerId IN ({string.Join(",", allServerIds)})")
                    .ToArray());
        }

        public ServiceResult<Participant[]> GetAll()
        {
            return Query(db => db.Query<Participant>("SELECT * FROM Participants").SafeToArray());
        }

        public ServiceResult<Participant> GetByTournamentId(long tournamentId)
        {
            // This returns the first participant for the tournament, or a successful empty result
            // when there is none.
            return GetItemEmptyOk(db => db.Table<Participant>().FirstOrDefault(p => p.TournamentId == tournamentId));
        }

        /// <summary>
        /// Returns the rows flagged ShouldSync. Each one also has its catches loaded by the Query
        /// override.
        /// </summary>
        public ServiceResult<Participant[]> GetParticipantsToSync() =>
            Query(db => db.Table<Participant>().Where(p => p.ShouldSync).SafeToArray());

        /// <summary>
        /// Wraps the base single-row read. After a successful load it fills CatchWaypoints, and any
        /// exception from the base read or from loading catches becomes a failure carrying its
        /// message.
        /// </summary>
        protected override ServiceResult<Participant> GetItem(Func<SQLiteConnection, Participant> func)
        {
            try
            {
                var participantResult = base.GetItem(func);

                if (participantResult.Success)
                {
                    LoadCatches(participantResult.Payload);
                }

                return participantResult;
            }
            catch (Exception e)
            {
                return ServiceResult<Participant>.IsFailure(e.Message);
            }
        }

        protected override ServiceResult<Participant> GetItemEmptyOk(Func<SQLiteConnection, Participant> func)
        {
            try
            {
                var participantResult = base.GetItemEmptyOk(func);

                // The null check is needed because a success here can carry no participant.
                if (participantResult.Success && participantResult.Payload != null)
                {
                    LoadCatches(participantResult.Payload);
                }

                return participantResult;
            }
            catch (Exception e)
            {
                return ServiceResult<Participant>.IsFailure(e.Message);
            }
        }

        /// <summary>
        /// Every array read in this repository goes through this public override, so GetAll,
        /// GetByServerIds and GetParticipantsToSync return participants with CatchWaypoints filled.
        /// It costs one extra ParticipantCatches query per participant.
        /// </summary>
        public override ServiceResult<Participant[]> Query(Func<SQLiteConnection, Participant[]> func)
        {
            try
            {
                var participantResults = base.Query(func);

                if (participantResults.Success)
                {
                    foreach (var participant in participantResults.Payload)
                    {
                        LoadCatches(participant);
                    }
                }

                return participantResults;
            }
            catch (Exception e)
            {
                return ServiceResult<Participant[]>.IsFailure(e.Message);
            }
        }

        /// <summary>
        /// Replaces CatchWaypoints with the waypoint ids stored for participant.Id and returns the
        /// same instance. The Id is written straight into the SQL, and the query uses a fresh
        /// connection taken under AccessLock.
        /// </summary>
        private Participant LoadCatches(Participant participant)
        {
            List<ParticipantCatch> participantCatches;

            using (AccessLock.Lock())
            using (var db = ZaldevanSQLiteConnection)
            {
                participantCatches = db.Query<ParticipantCatch>(
                    $"SELECT * FROM ParticipantCatches WHERE ParticipantId = {participant.Id}");
                participant.CatchWaypoints = participantCatches.Select(pc => pc.CatchWaypointId).ToList();
            }

            return participant;
        }

        /// <summary>
        /// Catches are reconciled only after the participant row itself updated. A failure from the
        /// base update returns before any catch row is touched.
        /// </summary>
        public override ServiceResult Update(Participant item)
        {
            try
            {
                var result = base.Update(item);
                if (result.Failure) return result;

                return UpdateCatches(item);
            }
            catch (Exception e)
            {
                return ServiceResult.IsFailure(e.Message);
            }
        }

        /// <summary>
        /// UpdateCatches turns its own exceptions into failures. The loop stops at the first
        /// participant whose catches fail, and catches already written for earlier participants
        /// stay written.
        /// </summary>
        public override ServiceResult UpdateAll(Participant[] items)
        {
            var result = base.UpdateAll(items);
            if (result.Failure) return result;

            foreach (var participant in items)
            {
                var updateResult = UpdateCatches(participant);
                if (updateResult.Failure) return updateResult;
            }

            return ServiceResult.IsSuccess();
        }

        /// <summary>
        /// Catch rows are removed first. If that fails, the method returns and the participant row
        /// is not deleted.
        /// </summary>
        public override ServiceResult Delete(Participant item)
        {
            var deleteResult = DeleteCatches(item.Id);
            if (deleteResult.Failure)
            {
                return deleteResult;
            }

            return base.Delete(item);
        }

        /// <summary>
        /// Catches for all participants are deleted before the base delete. The first failure stops
        /// the loop, and no participant row is removed.
        /// </summary>
        public override ServiceResult Delete(IEnumerable<Participant> items)
        {
            foreach (var participant in items)
            {
                var participantCatchDeleteResult = DeleteCatches(participant.Id);
                if (participantCatchDeleteResult.Failure) return participantCatchDeleteResult;
            }
            return base.Delete(items);
        }

        /// <summary>
        /// Catch rows need the new local Id as ParticipantId, so rows are re-read by ServerId to
        /// map each ServerId to its local Id. Every item needs a ServerId because .Value on a null
        /// one throws. ServerIds must also be unique, because ToDictionary throws on a duplicate.
        /// </summary>
        public override ServiceResult Insert(IEnumerable<Participant> items)
        {
            var insertResult = base.Insert(items);
            if (insertResult.Failure) return insertResult;

            var serverIdsResult = GetByServerIds(items.Select(p => p.ServerId!.Value).ToList());
            if (serverIdsResult.Failure) return serverIdsResult;

            // For example, a row stored with ServerId 42 and local Id 5 maps 42 to 5, and the
            // matching item gets Id 5 before its catches are written.
            var idMapping = serverIdsResult.Payload.ToDictionary(p => p.ServerId!.Value, p => p.Id);
            foreach (var participant in items)
            {
                participant.Id = idMapping[participant.ServerId!.Value];
                var result = UpdateCatches(participant);
                if (result.Failure) return result;
            }

            return ServiceResult.IsSuccess();
        }

        /// <summary>
        /// Makes stored catch rows match CatchWaypoints as sets. Rows whose waypoint is no longer
        /// listed are deleted, listed waypoints with no row are inserted, and shared ones are left
        /// alone. Stored {1,2} with listed {2,3} deletes 1 and inserts 3. Duplicate ids in the list
        /// collapse in the HashSet, and a null list throws inside the try and returns a failure.
        /// </summary>
        private ServiceResult UpdateCatches(Participant participant)
        {
            try
            {
                List<ParticipantCatch> participantCatches;
                HashSet<int> participantWaypoints = participant.CatchWaypoints.ToHashSet();
                HashSet<int> existingCatchWaypoints;

                // All deletes and inserts for this participant run on one connection while the
                // lock is held.
                using (AccessLock.Lock())
                using (var db = ZaldevanSQLiteConnection)
                {
                    participantCatches = db.Query<ParticipantCatch>(
                        $"SELECT * FROM ParticipantCatches WHERE ParticipantId = {participant.Id}");
                    existingCatchWaypoints = participantCatches.Select(pc => pc.CatchWaypointId).ToHashSet();

                    foreach (var participantCatch in participantCatches)
                    {
                        if (!participantWaypoints.Contains(participantCatch.CatchWaypointId))
                        {
                            db.Delete(participantCatch);
                        }
                    }

                    foreach (var participantWaypoint in participantWaypoints)
                    {
                        // This participant catch waypoint isn't in local storage
                        if (!existingCatchWaypoints.Contains(participantWaypoint))
                        {
                            db.Insert(new ParticipantCatch {CatchWaypointId = participantWaypoint, ParticipantId = participant.Id});
                        }
                    }
                }

                return ServiceResult.IsSuccess();
            }
            catch (Exception e)
            {
                return ServiceResult.IsFailure(e.Message);
            }
        }

        /// <summary>
        /// Counts every stored participant row without a filter.
        /// </summary>
        public ServiceResult<int> GetAcceptedCount()
        {
            try
            {
                return Count(db => db.Table<Participant>().Count());
            }
            catch (Exception e)
            {
                return ServiceResult<int>.IsFailure(e.Message);
            }
        }

        /// <summary>
        /// Removes all ParticipantCatch rows for the participant in a single delete. The callers
        /// run it before the participant row itself is deleted.
        /// </summary>
        private ServiceResult DeleteCatches(long participantId)
        {
            try
            {
                using (AccessLock.Lock())
                using (var db = ZaldevanSQLiteConnection)
                {
                    db.Table<ParticipantCatch>().Delete(pc => pc.ParticipantId == participantId);
                }

                return ServiceResult.IsSuccess();
            }
            catch (Exception e)
            {
                return ServiceResult.IsFailure(e.Message);
            }
        }
    }
}
