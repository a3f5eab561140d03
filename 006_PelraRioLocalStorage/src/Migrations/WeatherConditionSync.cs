/*
 * Migration 8 attaches weather conditions to trips. It adds TripId and timestamp columns, runs an
 * embedded SQL script, tightens two of those columns to required, and drops TripConditions.
 */
using System;
using FluentMigrator;

namespace PelraRio.LocalStorage.Migrations
{
    [Migration(8)]
    public class WeatherConditionSync : Migration
    {
        public override void Down() => throw new NotImplementedException();

        public override void Up()
        {
            // The columns are added as nullable so existing WeatherConditions rows accept them
            // before they hold values.
            Alter.Table("WeatherConditions")
                .AddColumn("TripId").AsInt32().Nullable().ForeignKey("Trips", "Id");

            Alter.Table("WeatherConditions")
                .AddColumn("Timestamp").AsInt32().Nullable();

            Alter.Table("WeatherConditions")
                .AddColumn("TimestampDto").AsString().Nullable();

            var sql = typeof(Baseline).Assembly.GetEmbeddedResourceString("Migrations.008_WeatherConditionSync.sql");
            Execute.Sql(sql);

            // These columns become NotNullable only after the script has run, so the script can
            // set values first.
            Alter.Column("Timestamp").OnTable("WeatherConditions").AsInt32().NotNullable();
            Alter.Column("TripId").OnTable("WeatherConditions").AsInt32().NotNullable();

            Delete.Table("TripConditions");
        }
    }
}
