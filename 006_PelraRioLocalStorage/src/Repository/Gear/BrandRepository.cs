/*
 * Reads Brand rows from the local SQLite store and wraps each result in a ServiceResult through
 * the inherited Query helper. Simple lookups use the LINQ table API. The others run raw SQL that
 * joins or sub-selects GearFamilies, so a brand is chosen by the gear that references it.
 * GetBrandForName runs a broad LIKE match in SQL, narrows it in memory, and turns no match into a
 * failure instead of a null payload.
 */
using System.Linq;
using JalvoTro.Shared.Enums;
using PelraRio.LocalStorage.Models.Gear;
using GearType = JalvoTro.Shared.Enums.GearType;

namespace PelraRio.LocalStorage.Repository.Gear
{
    public class BrandRepository : SyncGearRepository<Brand>
    {
        public ServiceResult<Brand[]> GetAllByIds(System.Collections.Generic.IEnumerable<int> ids)
        {
            return Query(db =>
            {
                // Materialising ids once keeps Contains from re-enumerating a lazy caller sequence
                // for each row. The filter runs in memory after the whole Brands table is loaded,
                // and rows with Deleted set are not excluded here.
                ids = ids.ToArray();
                return db.Table<Brand>().ToArray().Where(t => ids.Contains(t.Id)).ToArray();
            });
        }

        public ServiceResult<Brand[]> GetAll()
        {
            return Query(db => db.Table<Brand>().Where(m => m.Deleted == null).ToArray());
        }
        
        /// <summary>
        /// Gets all brands that are connected to gear of the given type, disregarding which category those are 
        /// </summary>
        public ServiceResult<Brand[]> GetAll(GearType gearType)
        {
            // The enum's numeric value is written straight into the SQL. DISTINCT with the IN
            // sub-select returns a brand once, however many gear families of that type reference
            // it.
            return Query(db => db.Query<Brand>($"SELECT * FROM Brands WHERE Deleted is null and Id in (SELECT DISTINCT BrandId FROM GearFamilies WHERE BrandId is not null and GearTypeId = {(long)gearType})").ToArray());
        }
        
        public ServiceResult<Brand[]> GetAllForGearCategory(long gearCategoryId)
        {
            return Query(db => db.Query<Brand>($"SELECT * FROM Brands WHERE Deleted is null and Id in (SELECT DISTINCT BrandId FROM GearFamilies WHERE BrandId is not null and GearCategoryId = {gearCategoryId})").ToArray());
        }

        public ServiceResult<Brand> GetBrandForName(string name)
        {
            // The LIKE pattern matches the name anywhere, and SQLite LIKE ignores ASCII case. The
            // Contains check below is case-sensitive, so name "Rod" can match "rod" in SQL but
            // only a name containing "Rod" is returned.
            var queryResult = Query(db => db.Query<Brand>("SELECT * from Brands WHERE Name LIKE ?", "%" + name + "%").ToArray());
            if(queryResult.Failure)
                return ServiceResult<Brand>.IsFailure(queryResult.FailureMessage);

            var result = queryResult.Payload.FirstOrDefault(r => r.Name.Contains(name));
            if(result == null)
                return ServiceResult<Brand>.IsFailure("No Brand found for name " + name);

            return ServiceResult<Brand>.IsSuccess(result);
        }

        /// <summary>
        /// This is a shared prefix: brands joined to non-deleted gear families with a non-empty
        /// ImageUrl. The join yields one row per matching family, so callers append "group by
        /// brands.id" to collapse duplicates. The trailing space lets further clauses follow
        /// directly.
        /// </summary>
        private string _goodBrandQuery = @"select brands.* from brands inner join gearfamilies on gearfamilies.brandid=brands.id where gearfamilies.ImageUrl is not null and gearfamilies.ImageUrl <> '' and gearfamilies.deleted is null ";

        public ServiceResult<Brand[]> GetAllWithGoodGear()
        {
            var query = _goodBrandQuery + "group by brands.id";
            return Query(db => db.Query<Brand>(query).ToArray());
        }

        public ServiceResult<Brand[]> GetAllWithGoodGearForType(GearType gearType)
        {
            // The type filter must come before the group by, so it is appended ahead of it.
            var query = _goodBrandQuery + $"and gearfamilies.geartypeid={(long)gearType} group by brands.id";
            return Query(db => db.Query<Brand>(query).ToArray());
        }
    }
}
