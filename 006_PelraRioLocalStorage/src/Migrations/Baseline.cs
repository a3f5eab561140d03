using FluentMigrator;
using System;

namespace PelraRio.LocalStorage.Migrations
{
    /// <summary>
    /// First migration; builds the schema from an embedded SQL script.
    /// </summary>
    [Migration(1, TransactionBehavior.Default)]
    public class Baseline : Migration
    {
        public override void Down()
        {
            // Rolling back is not supported.
            throw new NotImplementedException();
        }

        public override void Up()
        {
            // The resource name must match the embedded file, or the migration fails.
            string content = typeof(Baseline).Assembly.GetEmbeddedResourceString("Migrations.001_Baseline.sql");
            Execute.Sql(content);
            // The subscription cache keeps a single row that is only ever read and updated.
            Insert.IntoTable("Subscriptions").Row(new { SubscriptionLevel = 0 });
            // The fishing-method lookup, by the ids TripMethodItemViewModel gives icons; trip methods carry them to the server.
            Insert.IntoTable("Methods").Row(new { MethodId = 1, MethodName = "Conventional" }).Row(new { MethodId = 2, MethodName = "Fly" })
                .Row(new { MethodId = 3, MethodName = "Ice" }).Row(new { MethodId = 4, MethodName = "Trolling" });
        }
    }
}
