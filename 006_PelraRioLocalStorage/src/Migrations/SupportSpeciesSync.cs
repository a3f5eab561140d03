/*
 * Schema version 6 runs an embedded SQL script. It then gives the Species and SubSpecies tables
 * the same four sync-down columns: tick and string last-updated stamps that default to the
 * migration time, and nullable deletion stamps.
 */
using System;

namespace PelraRio.LocalStorage.Migrations
{
    using FluentMigrator;

    [Migration(6, TransactionBehavior.Default)]
    public class SupportSpeciesSync : Migration
    {
        public override void Down()
        {
            throw new NotImplementedException();
        }

        public override void Up()
        {
            string content = typeof(Baseline).Assembly.GetEmbeddedResourceString("Migrations.006_SupportSpeciesSync.sql");
            Execute.Sql(content);

            // Read once, so both tables get identical default timestamps in ticks and in
            // ToStringWithMs form.
            var now = DateTimeOffset.Now;
            this.AddSyncDownColumns(now, "Species");
            this.AddSyncDownColumns(now, "SubSpecies");
        }

        private void AddSyncDownColumns(DateTimeOffset now, string tableName)
        {
            this.Alter.Table(tableName)
                .AddColumn("LastUpdated")
                .AsInt32()
                .WithDefaultValue(now.Ticks);

            this.Alter.Table(tableName)
                .AddColumn("LastUpdatedDto")
                .AsString()
                .WithDefaultValue(now.ToStringWithMs());

            // Deleted and DeletedDto start as null, so rows that already exist get no deletion
            // stamp.
            this.Alter.Table(tableName)
                .AddColumn("Deleted")
                .AsInt32()
                .Nullable()
                .WithDefaultValue(null);

            this.Alter.Table(tableName)
                .AddColumn("DeletedDto")
                .AsString()
                .Nullable()
                .WithDefaultValue(null);
        }
    }
}
