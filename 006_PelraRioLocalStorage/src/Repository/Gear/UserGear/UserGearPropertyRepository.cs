/*
 * Keeps key/value properties for a user gear entry, with one row per entry and key.
 * SetPropertyForUserGear inserts, updates or deletes a single row according to the value. Replace
 * deletes all of an entry's rows before writing each new pair through SetPropertyForUserGear.
 */
using System.Linq;
using PelraRio.LocalStorage.Models.UserGear;
using SQLite;

namespace PelraRio.LocalStorage.Repository.Gear.UserGear
{
    public class UserGearPropertyRepository : RepositoryBase<UserGearPropertyValue>
    {
        public ServiceResult<UserGearPropertyValue[]> GetPropertiesForUserGear(long userGearId)
        {
            return Query(db => db.Table<UserGearPropertyValue>()
                .Where(p => p.UserGearId == userGearId).ToArray());
        }

        public ServiceResult SetPropertyForUserGear(long userGearId, string key, string value)
        {
            // SingleOrDefault fails if a second row with this key exists. A missing row gives a
            // null payload, which is used below to choose between insert and update.
            var existing = GetItemEmptyOk(db => db.Table<UserGearPropertyValue>()
                .SingleOrDefault(p => p.UserGearId == userGearId && p.Key == key));
            if (existing.Failure) return ServiceResult.IsFailure(existing.FailureMessage);

            bool itemExists = existing.Payload != null;
            // Whitespace-only values count as empty, so setting "  " deletes the key instead of
            // storing it.
            bool hasValue = !string.IsNullOrWhiteSpace(value);

            if (hasValue)
            {
                if (!itemExists)
                {
                    var newProp = new UserGearPropertyValue
                    {
                        Key = key,
                        UserGearId = userGearId,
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

        public ServiceResult Replace(long userGearId, UserGearPropertyValue[] propVals)
        {
            var existing = GetPropertiesForUserGear(userGearId);
            if (existing.Failure) return ServiceResult.IsFailure(existing);

            // Delete existing
            if (existing.Payload.Any())
            {
                // Deletion happens before any insert, and a failure at any step returns at once
                // with earlier changes already applied.
                var delete = Delete(existing.Payload);
                if (delete.Failure) return ServiceResult.IsFailure(delete);
            }

            // Insert new values
            foreach (var propVal in propVals)
            {
                // Pairs with blank values are not stored, and a key given twice ends with its last
                // value.
                var insert = SetPropertyForUserGear(userGearId, propVal.Key, propVal.Value);
                if (insert.Failure) return ServiceResult.IsFailure(insert);
            }

            return ServiceResult.IsSuccess();
        }
    }
}
