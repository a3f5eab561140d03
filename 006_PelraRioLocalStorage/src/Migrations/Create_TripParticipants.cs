/*
 * Schema version 5 creates TripParticipants, which pairs a string user id with a trip id. Unlike
 * ParticipantCatches, neither column has a foreign key, so no referenced row has to exist.
 */
using FluentMigrator;
using System;

namespace PelraRio.LocalStorage.Migrations
{
    [Migration(5, TransactionBehavior.Default)]
    public class Create_TripParticipants : Migration
    {
        public override void Down()
        {
            throw new NotImplementedException();
        }

        public override void Up()
        {
            this.Create.Table("TripParticipants")
               .WithColumn("Id").AsInt32().PrimaryKey()
               .WithColumn("UserId").AsString().NotNullable()
               .WithColumn("TripId").AsInt32().NotNullable();
        }
    }
}
