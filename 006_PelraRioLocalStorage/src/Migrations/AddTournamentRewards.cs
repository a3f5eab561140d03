/*
 * Schema version 2 adds a nullable RewardsDescription column to Tournaments. It then resets the
 * LastUpdated stamps on every tournament and clears the Tournament.LastSynced setting.
 */
using PelraRio.LocalStorage;
using FluentMigrator;
using System;

namespace PelraRio.LocalStorage.Migrations
{
    [Migration(2, TransactionBehavior.Default)]
    public class AddTournamentRewards : Migration
    {
        public override void Down()
        {
            throw new NotImplementedException();
        }

        public override void Up()
        {
            Alter.Table("Tournaments")
                .AddColumn("RewardsDescription").AsString().Nullable().WithDefaultValue(null);

            // DateTimeOffset.MinValue has 0 ticks, so every tournament row gets the earliest
            // possible stamp, both in ticks and in ToStringWithMs form.
            long ticks = DateTimeOffset.MinValue.Ticks;
            string stringValue = DateTimeOffset.MinValue.ToStringWithMs();
            this.Update.Table("Tournaments")
                .Set(new { LastUpdated = ticks, LastUpdatedDto = stringValue }).AllRows();

            this.Update.Table("Settings")
                .Set(new { Value = DBNull.Value }).Where(new { Key = "Tournament.LastSynced" });
        }
    }
}
