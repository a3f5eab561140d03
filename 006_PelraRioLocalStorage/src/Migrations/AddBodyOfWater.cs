/*
 * Schema migration 7 creates a BodiesOfWater table and links trips to it through a new optional
 * reference.
 */
using System;
using FluentMigrator;
using FluentMigrator.Infrastructure;

namespace PelraRio.LocalStorage.Migrations
{
    /// <summary>
    /// FluentMigrator applies migrations in ascending version order, so this runs after every
    /// lower-numbered migration.
    /// </summary>
    [Migration(7)]
    public class AddBodyOfWater : Migration
    {
        public override void Down()
        {
            throw new NotImplementedException();
        }

        public override void Up()
        {
            // The sync columns carry the same names as the ISupportsSyncDown properties. The table
            // is created before Trips gains a foreign key into it.
            Create.Table("BodiesOfWater")
                .WithColumn("Id").AsInt32().PrimaryKey()
                .WithColumn("Name").AsString().NotNullable()
                .WithColumn("ImageUrl").AsString().WithDefaultValue(null).Nullable()
                .WithColumn("Latitude").AsDecimal().NotNullable()
                .WithColumn("Longitude").AsDecimal().NotNullable()
                .WithColumn("LastUpdated").AsInt32().NotNullable()
                .WithColumn("LastUpdatedDto").AsString().NotNullable()
                .WithColumn("Deleted").AsInt32().WithDefaultValue(null).Nullable()
                .WithColumn("DeletedDto").AsString().WithDefaultValue(null).Nullable();

            // Both new Trips columns are nullable, so existing trip rows stay valid without
            // values. When BodyOfWaterId is set, the foreign key requires it to match a
            // BodiesOfWater Id.
            Alter.Table("Trips")
                .AddColumn("BodyOfWaterId").AsInt32().Nullable().ForeignKey("BodiesOfWater", "Id")
                .AddColumn("CustomBodyOfWater").AsString().Nullable();
        }
    }
}
