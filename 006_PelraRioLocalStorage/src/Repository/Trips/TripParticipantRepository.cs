/*
 * Loads a trip's TripParticipant rows with a parameterized SQL query against the table whose name
 * is the type name with s appended, TripParticipants.
 */
using System.Linq;
using PelraRio.LocalStorage.Models.Trips;

namespace PelraRio.LocalStorage.Repository.Trips
{
    public class TripParticipantRepository : RepositoryBase<TripParticipant>
    {
        public ServiceResult<TripParticipant[]> GetParticipants(long tripId)
        {
            return Query(db => db.Query<TripParticipant>($"SELECT * FROM {nameof(TripParticipant)}s WHERE TripId = ?", tripId).ToArray());
        }
    }
}
