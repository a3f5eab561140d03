/*
 * Reads tournaments from the local store: one by Id, several by a list of values matched against
 * the Id column, or all tournaments of given types. The list queries build an IN clause by joining
 * numbers into the SQL text. For example, type values 1 and 3 give "TournamentType in (1,3)".
 */
using System.Collections.Generic;
using System.Linq;
using JalvoTro.Shared.Enums;
using PelraRio.LocalStorage.Models.Tournaments;

namespace PelraRio.LocalStorage.Repository.Tournaments
{
    public class TournamentRepository : RepositoryBase<Tournament>
    {
        public ServiceResult<Tournament> Get(long id)
        {
            // First throws when no tournament has the id, so a missing one reaches GetItem as an
            // exception.
            return GetItem(db => db.Table<Tournament>().First(mc => mc.Id == id));
        }

        public ServiceResult<Tournament[]> GetByServerIds(IReadOnlyCollection<long> allServerIds)
        {
            var query = $"select * from Tournaments where Tournaments.Id in ({string.Join(",", allServerIds)})";

            return Query(db => db.Query<Tournament>(query).SafeToArray());
        }

        public ServiceResult<Tournament[]> GetByType(TournamentType[] types)
        {
            var typesString = string.Join(",", types.Select(t => (int)t));
            var query = $"select * from Tournaments where Tournaments.TournamentType in ({typesString})";

            return Query(db => db.Query<Tournament>(query).SafeToArray());
        }
    }
}
