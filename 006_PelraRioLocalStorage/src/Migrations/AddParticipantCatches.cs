/*
 * Schema version 3 creates the ParticipantCatches table. Each row links one participant to one
 * catch waypoint through foreign keys to the Participants and Waypoints tables.
 */
using FluentMigrator;
using System;

namespace PelraRio.LocalStorage.Migrations
{
    [Migration(3, TransactionBehavior.Default)]
    public class AddParticipantCatches : Migration
    {
        public override void Down()
        {
            throw new NotImplementedException();
        }

        public override void Up()
        {
            // Version 3 runs after versions 1 and 2, so the Participants and Waypoints tables
            // referenced here must already exist.
            this.Create.Table("ParticipantCatches")
               .WithColumn("Id").AsInt32().PrimaryKey()
               .WithColumn("ParticipantId").AsInt32().NotNullable().ForeignKey("Participants", "Id")
               .WithColumn("CatchWaypointId").AsInt32().NotNullable().ForeignKey("Waypoints", "Id");
        }
    }
}
