/*
 * Schema version 4 adds a non-null Permissions integer to Trips, with existing rows defaulting to
 * 0, and drops the TripStatus column.
 */
using FluentMigrator;
using System;

namespace PelraRio.LocalStorage.Migrations
{
    [Migration(4, TransactionBehavior.Default)]
    public class UpdateTrip : Migration
    {
        public override void Down()
        {
            throw new NotImplementedException();
        }

        public override void Up()
        {
            this.Create.Column("Permissions").OnTable("Trips").AsInt32().NotNullable().WithDefaultValue(0);
            this.Delete.Column("TripStatus").FromTable("Trips");
        }
    }
}
