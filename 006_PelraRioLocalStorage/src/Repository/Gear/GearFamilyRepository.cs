/*
 * Reads gear families from the local SQLite store for category, brand, search, combo and media
 * lookups. Most methods pass a LINQ or raw SQL query as a delegate to the inherited Query or
 * GetItem helpers, which wrap the outcome in a ServiceResult, while GetZaldevanMediaNames takes
 * the lock and connection itself. Most queries skip rows whose Deleted column is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalvoTro.Shared;
using PelraRio.LocalStorage.Models.Gear;
using SQLite;

namespace PelraRio.LocalStorage.Repository.Gear
{
    public class GearFamilyRepository : SyncGearRepository<GearFamily>, ISyncDownRepository<GearFamily>
    {
        public ServiceResult<GearFamily> GetSingleForCategory(long categoryId)
        {
            // First throws when no non-deleted family has this category, whereas
            // GetForConnectedDeviceType uses FirstOrDefault.
            return GetItem(db => db.Table<GearFamily>().First(bt => bt.Deleted == null && bt.GearCategoryId == categoryId));
        }

        public ServiceResult<GearFamily[]> GetAllForCategory(long categoryId)
        {
            return Query(db => db.Table<GearFamily>()
                .Where(bt => bt.Deleted == null && bt.GearCategoryId == categoryId).ToArray());
        }

        /// <summary>
        /// These are virtual so a subclass can redefine a good product; the parts join into one
        /// clause that starts with WHERE, and callers extend it with AND conditions, so an override
        /// must keep that WHERE.
        /// </summary>
        protected virtual string NotDeleted => $"WHERE Deleted IS NULL";
        protected virtual string HasBrand => $" AND BrandId IS NOT NULL";
        protected virtual string HasImage => $" AND ImageUrl IS NOT NULL AND ImageUrl <> ''";
        protected virtual string GoodProductWhereQuery => $"{NotDeleted} {HasBrand} {HasImage}";

        /// <summary>
        /// Good means not deleted, branded and with a non-empty image URL, here narrowed further to
        /// one gear type and brand.
        /// </summary>
        public ServiceResult<GearFamily[]> GetAllGoodItemsForBrand(long gearTypeId, long brandId) =>
            Query(db => db.Query<GearFamily>($"SELECT * FROM GearFamilies {GoodProductWhereQuery} AND GearTypeId = {gearTypeId} AND BrandId = {brandId}").ToArray());
        
        public ServiceResult<GearFamily[]> GetAllGoodItemsForBrand(long brandId) =>
            Query(db => db.Query<GearFamily>($"SELECT * FROM GearFamilies {GoodProductWhereQuery} AND BrandId = {brandId}").ToArray());

        public ServiceResult<GearFamily[]> GetAllItemsForBrand(long gearTypeId, long? brandId)
        {
            // A null brandId matches only unbranded families, not every brand: null gives BrandId
            // IS NULL, while 5 gives BrandId = 5.
            string brandWhere = brandId.HasValue ? $"BrandId = {brandId.Value}" : "BrandId IS NULL";
            var query = $"SELECT * FROM GearFamilies " +
                        $"WHERE Deleted IS NULL AND GearTypeId = {gearTypeId} AND {brandWhere}";

            return Query(db =>
                db.Query<GearFamily>(query)
                    .SafeToArray());
        }

        public ServiceResult<GearFamily[]> GetAllItemsForBrandAndCategory(long gearTypeId, long? brandId, long? categoryId)
        {
            string brandWhere = brandId.HasValue ? $"BrandId = {brandId.Value}" : "BrandId IS NULL";
            // Category follows the same rule, so null means uncategorised, not any category.
            string categoryWhere = categoryId.HasValue ? $"GearCategoryId = {categoryId.Value}" : "GearCategoryId IS NULL";
            var query = $"SELECT * FROM GearFamilies " +
                        $"WHERE Deleted IS NULL AND GearTypeId = {gearTypeId} AND {brandWhere} AND {categoryWhere}";

            return Query(db =>
                db.Query<GearFamily>(query)
                    .SafeToArray());
        }

        public ServiceResult<IEnumerable<(long id, string name, string imageUrl)>> GetAllForSearch(long gearTypeId)
        {
            // Only Id, Name and ImageUrl are selected, so the other GearFamily properties stay at
            // their defaults.
            var result =
                Query(db =>
                    db.Query<GearFamily>(
                        $"SELECT Id, Name, ImageUrl FROM GearFamilies " +
                        $"WHERE BrandId IS NOT NULL AND Deleted IS NULL AND GearTypeId = {gearTypeId}").ToArray());

            if (result.Success)
                return ServiceResult<IEnumerable<(long id, string name, string imageUrl)>>.IsSuccess(
                    result.Payload
                        .Select(i => ((long) i.Id, i.Name, i.ImageUrl))
                );

            return ServiceResult<IEnumerable<(long id, string name, string imageUrl)>>.IsFailure(result.FailureMessage);
        }

        public ServiceResult<GearFamily[]> GetCombosForRods(IEnumerable<int> rodGearItemIds)
        {
            // The ids go straight into the IN list, so [12, 40] gives in (12,40).
            var prodCommaSeparated = string.Join(",", rodGearItemIds.Select(i => i.ToString()));
            // GearItems is built from the class name plus s. The join finds families owning an
            // item whose Combo.RodGearItemId property names one of the rods; a family repeats once
            // per matching property row, and deleted families are kept.
            var query =
                $"select GearFamilies.* from GearFamilies " +
                $"inner join {nameof(GearItem)}s on {nameof(GearItem)}s.{nameof(GearItem.GearFamilyId)} = GearFamilies.Id " +
                $"inner join GearItemProperties on GearItemProperties.{nameof(GearItemPropertyValue.GearItemId)} = {nameof(GearItem)}s.Id " +
                $"where GearItemProperties.{nameof(GearItemPropertyValue.Key)} = 'Combo.RodGearItemId' " +
                $"and GearItemProperties.{nameof(GearItemPropertyValue.Value)} in ({prodCommaSeparated})";

            return Query(db => db.Query<GearFamily>(query).SafeToArray());
        }

        public ServiceResult<GearFamily[]> GetVirtualRodsForBrand(long brandId)
        {
            string query = "select * from GearFamilies where Deleted is null" +
                           " and GearTypeId = 7" +
                           $" and {nameof(GearFamily.ConnectedDeviceType)} = 3" +
                           $" and BrandId = {brandId}";
            return Query(db => db.Query<GearFamily>(query).SafeToArray());
        }

        public ServiceResult<string[]> GetZaldevanMediaNames(IEnumerable<int> gearFamilyIds)
        {
            // This method takes its own lock and connection. WorkingTime starts only after both
            // are obtained, and the stopwatch is given _maxAllowedTime.
            using (var stopwatch = new LoggingStopwatch($"Repo Speed | {CallingClassAndMethodName()}", _maxAllowedTime))
            {
                try
                {
                    using (AccessLock.Lock())
                    using (var connection = ZaldevanSQLiteConnection)
                    using (stopwatch.WorkingTime)
                    {
                        // Deleted families and those without an image URL are dropped, so the
                        // result can be shorter than the id list.
                        var idsString = string.Join(",", gearFamilyIds);
                        var query =
                            "SELECT ImageUrl FROM GearFamilies WHERE Deleted IS NULL AND ImageUrl IS NOT NULL AND ImageUrl <> '' AND Id IN (" +
                            idsString + ")";

                        var result = connection.Query<GearFamily>(query).Select(g => g.ImageUrl).ToArray();

                        return ServiceResult<string[]>.IsSuccess(result);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions become a failed result through HandleException instead of
                    // propagating.
                    return ServiceResult<string[]>.IsFailure(HandleException(ex));
                }
            }
        }

        public ServiceResult<GearFamily> GetForConnectedDeviceType(ConnectedDeviceTypeEnum connectedDeviceType)
        {
            // Both sides are cast to int? so the nullable enum compares as an integer. No match
            // gives null, and deleted families are not excluded.
            return GetItem(db => db.Table<GearFamily>().FirstOrDefault(gf =>
                (int?) gf.ConnectedDeviceType == (int?) connectedDeviceType));
        }
    }
}
