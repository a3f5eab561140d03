/*
 * Stores users' gear references grouped into snapshots. Saving first creates a new
 * UserGearSnapshot row through GearSnapshotRepository, then stamps its Id onto every reference and
 * inserts them. Reads return either the references of one snapshot or all of them.
 */
using System;
using PelraRio.LocalStorage.Models.UserGear;
using MvvmCross;
using SQLite;

namespace PelraRio.LocalStorage.Repository
{
    public class UserGearReferenceRepository : RepositoryBase<UserGearReference>
    {
        private readonly GearSnapshotRepository _gearSnapshotRepository;

        public UserGearReferenceRepository()
        {
            // Resolved from the MvvmCross IoC container when this repository is constructed, so
            // GearSnapshotRepository must already be registered; a null result throws.
            _gearSnapshotRepository = Mvx.IoCProvider.Resolve<GearSnapshotRepository>()
                                      ?? throw new ArgumentNullException(nameof(GearSnapshotRepository));
        }

        public ServiceResult<UserGearReference[]> GetUserGearSnapshot(int? userGearSnapshotId)
        {
            if (userGearSnapshotId.HasValue)
            {
                return Query(db => db.Table<UserGearReference>()
                    .Where(ugr => ugr.UserGearSnapshotId == userGearSnapshotId)
                    .ToArray());
            }

            // A null snapshot id returns an empty array as a success, not as a failure.
            return ServiceResult<UserGearReference[]>.IsSuccess(new UserGearReference[0]);
        }

        public ServiceResult<UserGearReference[]> GetAllUserGearReferences()
        {
            return Query(db => db.Table<UserGearReference>().ToArray());
        }
        
        public ServiceResult<int> SaveUserGearSnapshot (UserGearReference[] newGear)
        {
            var userGearSnapshot = new UserGearSnapshot();

            // The snapshot is inserted first, and its Id is then read back from the same object to
            // link the references.
            var gearInsertedResult = _gearSnapshotRepository.Insert(userGearSnapshot);

            if (gearInsertedResult.Failure)
                return ServiceResult<int>.IsFailure(gearInsertedResult.FailureMessage);

            foreach (var gear in newGear)
            {
                gear.UserGearSnapshotId = userGearSnapshot.Id;
            }
            
            // If this insert fails, only the failure message is returned; this method does not
            // remove the snapshot inserted earlier.
            var result = Insert(newGear);

            if (result.Failure)
                return ServiceResult<int>.IsFailure(result.FailureMessage);

            // On success the caller receives the new snapshot's Id.
            return ServiceResult<int>.IsSuccess(userGearSnapshot.Id);
        }
    }
}
