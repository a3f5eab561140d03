/*
 * Checks the schema that a fresh database ends up with after every migration runs. The base is
 * built unmigrated, so the test drives the runner itself. It then compares every entity mapped by
 * the repository assembly against the live SQLite table, column by column. Replaced tables must be
 * gone, and a second runner on the same file must find nothing pending.
 */
using System;
using System.Linq;
using FluentMigrator.Runner;
using Microsoft.Extensions.DependencyInjection;
using PelraRio.LocalStorage;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Models.Tournaments;
using PelraRio.LocalStorage.Repository;
using Xunit;

namespace LorveNex.Tests.LocalStorage
{
    public class MigrationTests : StoreTestBase
    {
        /// <summary>
        /// Passing migrate: false leaves the file unmigrated, which is what lets the first
        /// assertion expect pending migrations.
        /// </summary>
        public MigrationTests() : base(migrate: false) { }

        [Fact]
        public void NewDatabaseGetsEveryMappedTableAndASecondRunFindsNothingPending()
        {
            using (var services = CreateServices())
            {
                var runner = services.GetRequiredService<IMigrationRunner>();
                Assert.True(runner.HasMigrationsToApplyUp());
                runner.MigrateUp();
            }

            // Every entity a repository (or LocalDataService) reads and writes, with every column
            // sqlite-net maps for it.
            static Type EntityOf(Type repository)
            {
                // Walks the whole base-type chain because a repository may derive from
                // RepositoryBase<T> indirectly. Types that are not repositories give null, which
                // the following Where drops.
                for (var b = repository.BaseType; b != null; b = b.BaseType)
                    if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(RepositoryBase<>))
                        return b.GetGenericArguments()[0];
                return null;
            }
            // Only concrete, closed types are scanned, since an open generic has no entity
            // argument to map. The three listed entities are added alongside the scanned ones.
            // Distinct keeps each entity once even when several repositories or the list name it.
            var entityTypes = typeof(RepositoryBase).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && !t.ContainsGenericParameters).Select(EntityOf).Where(t => t != null)
                .Concat(new[] { typeof(Setting), typeof(ParticipantCatch), typeof(TripSpecies) })
                .Distinct().ToArray();
            // A lower bound keeps a scan that matched almost nothing from letting the column
            // checks pass vacuously.
            Assert.True(entityTypes.Length > 25);

            using (var db = RepositoryBase.ZaldevanSQLiteConnection)
            {
                foreach (var type in entityTypes)
                {
                    var mapping = db.GetMapping(type);
                    // GetTableInfo gives no rows for a table that does not exist, so an empty
                    // column list means no migration created it.
                    var columns = db.GetTableInfo(mapping.TableName).Select(c => c.Name).ToArray();
                    Assert.True(columns.Length > 0, $"no table {mapping.TableName} for {type.Name}");
                    // Every mapped column must exist; extra columns in the table are tolerated.
                    foreach (var column in mapping.Columns)
                        Assert.True(columns.Contains(column.Name), $"{mapping.TableName} lacks {column.Name}");
                }

                // Tables that later migrations replaced are gone.
                Assert.Empty(db.GetTableInfo("TripConditions"));
                // Trips itself must remain, only without its TripStatus column.
                Assert.Empty(db.GetTableInfo("Trips").Where(c => c.Name == "TripStatus"));
            }

            // A new provider reads the version table written by the first run, so nothing pending
            // shows the applied versions were recorded.
            using (var services = CreateServices())
                Assert.False(services.GetRequiredService<IMigrationRunner>().HasMigrationsToApplyUp());
            Assert.False(LocalDataService.IsDatabaseCorrupt());
        }
    }
}
