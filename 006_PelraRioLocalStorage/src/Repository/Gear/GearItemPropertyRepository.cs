/*
 * Stores key/value properties for a gear item, with at most one row per item and key.
 * SetPropertyForGearItem inserts, updates or deletes a single row depending on the value. Replace
 * clears all of an item's properties and then writes each new pair through SetPropertyForGearItem.
 */
using System.Linq;
using PelraRio.LocalStorage.Models.Gear;
using SQLite;

namespace PelraRio.LocalStorage.Repository.Gear
{
    public class GearItemPropertyRepository : RepositoryBase<GearItemPropertyValue>
    {
        public ServiceResult<GearItemPropertyValue[]> GetPropertiesForGearItem(long gearItemId)
        {
            return Query(db => db.Table<GearItemPropertyValue>()
                .Where(p => p.GearItemId == gearItemId).ToArray());
        }

        public ServiceResult SetPropertyForGearItem(long gearItemId, string key, string value)
        {
            // SingleOrDefault throws if two rows share this item and key, so the one-row-per-key
            // rule must hold. A missing row gives a null payload, which the checks below use to
            // choose between insert and update.
            var existing = GetItemEmptyOk(db => db.Table<GearItemPropertyValue>()
                .SingleOrDefault(p => p.GearItemId == gearItemId && p.Key == key));
            if (existing.Failure) return ServiceResult.IsFailure(existing.FailureMessage);

            bool itemExists = existing.Payload != null;
            // A null, empty or whitespace value means remove: an existing row is deleted, and with
            // no row the call succeeds without doing anything.
            bool hasValue = !string.IsNullOrWhiteSpace(value);

            if (hasValue)
            {
                if (!itemExists)
                {
                    var newProp = new GearItemPropertyValue
                    {
                        Key = key,
                        GearItemId = gearItemId,
                        Value = value
                    };
                    return Insert(newProp);
                }

                existing.Payload.Value = value;
                return Update(existing.Payload);
            }
            else // No value being set
            {
                if (itemExists) return Delete(existing.Payload);
                return ServiceResult.IsSuccess();
            }
        }

        public ServiceResult Replace(long userGearId, GearItemPropertyValue[] propVals)
        {
            var existing = GetPropertiesForGearItem(userGearId);
            if (existing.Failure) return ServiceResult.IsFailure(existing);

            // Delete existing
            if (existing.Payload.Any())
            {
                // Each step returns at its first failure, so earlier deletes and inserts stay
                // applied.
                var delete = Delete(existing.Payload);
                if (delete.Failure) return ServiceResult.IsFailure(delete);
            }

            // Insert new values
            foreach (var propVal in propVals)
            {
                // Pairs with blank values are skipped. A repeated key updates the row inserted
                // earlier, so the last value wins.
                var insert = SetPropertyForGearItem(userGearId, propVal.Key, propVal.Value);
                if (insert.Failure) return ServiceResult.IsFailure(insert);
            }

            return ServiceResult.IsSuccess();
        }
    }
}
