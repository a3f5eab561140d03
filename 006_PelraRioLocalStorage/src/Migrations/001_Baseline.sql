-- Schema of the local store as the app had it before migrations were introduced.
CREATE TABLE IF NOT EXISTS "Settings" ("Id" integer primary key autoincrement not null, "Key" varchar, "Value" varchar);
CREATE TABLE IF NOT EXISTS "Subscriptions" ("Id" integer primary key autoincrement not null, "SubscriptionLevel" integer not null, "ExpirationDate" integer);
CREATE TABLE IF NOT EXISTS "Methods" ("MethodId" integer primary key autoincrement not null, "MethodName" varchar);

CREATE TABLE IF NOT EXISTS "Trips" ("Id" integer primary key autoincrement not null, "ServerId" integer, "ShouldSync" integer not null, "DidFailToSync" integer not null, "SyncFailureReason" varchar, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar,
  "Name" varchar, "Longitude" float, "Latitude" float, "PhotoFileName" varchar, "TripStart" integer not null, "TripStartDto" varchar, "TripEnd" integer, "TripEndDto" varchar, "ActiveTime" integer, "Distance" float, "Notes" varchar, "OwnerId" varchar,
  "Platform" varchar, "DeviceModel" varchar, "OSVersion" varchar, "Carrier" varchar, "AppVersion" varchar, "TripStatus" integer, "WaterSourceName" varchar, "IsFullySynced" integer, "LocationAlwaysAllowed" integer, "HasStuckItems" integer, "PermaLinkId" varchar, "CreatedByZaldevanVision" integer, "TripMode" integer);
CREATE UNIQUE INDEX IF NOT EXISTS "Trips_ServerId" on "Trips"("ServerId");
CREATE INDEX IF NOT EXISTS "Trips_LastUpdated" on "Trips"("LastUpdated");
CREATE INDEX IF NOT EXISTS "Trips_Deleted" on "Trips"("Deleted");

CREATE TABLE IF NOT EXISTS "Waypoints" ("Id" integer primary key autoincrement not null, "ServerId" integer, "ShouldSync" integer not null, "DidFailToSync" integer not null, "SyncFailureReason" varchar, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar,
  "TripId" integer, "WeatherConditionId" integer, "WaypointTypeId" integer not null, "Latitude" float not null, "Longitude" float not null, "Timestamp" integer not null, "TimestampDto" varchar, "PhotoFileName" varchar, "Notes" varchar, "PermaLinkId" varchar, "OwnerId" varchar,
  "Pinned" integer not null, "WaypointSource" integer, "SourceDeviceId" varchar, "UserGearSnapshotId" integer);
CREATE UNIQUE INDEX IF NOT EXISTS "Waypoints_ServerId" on "Waypoints"("ServerId");
CREATE INDEX IF NOT EXISTS "Waypoints_LastUpdated" on "Waypoints"("LastUpdated");
CREATE INDEX IF NOT EXISTS "idx_waypoints_tripId" on "Waypoints"("TripId");
CREATE INDEX IF NOT EXISTS "idx_waypoints_pinned" on "Waypoints"("Pinned");
CREATE INDEX IF NOT EXISTS "idx_waypoints_deleted" on "Waypoints"("Deleted");

CREATE TABLE IF NOT EXISTS "Catches" ("Id" integer primary key autoincrement not null, "SubSpeciesId" integer, "Length" varchar, "Weight" varchar, "Harvest" integer, "MethodId" integer, "WaypointId" integer not null);
CREATE INDEX IF NOT EXISTS "idx_catches_waypointId" on "Catches"("WaypointId");

CREATE TABLE IF NOT EXISTS "WeatherConditions" ("Id" integer primary key autoincrement not null, "ServerId" integer, "ShouldSync" integer not null, "DidFailToSync" integer not null, "SyncFailureReason" varchar, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar,
  "WaterTemp" float, "WaterFlow" float, "WaterGauge" float, "WaterLevel" float, "WaterDepth" float, "AirTemp" float, "Clarity" varchar, "AirPressure" float, "AirPressureTrend" integer, "Moon" integer, "Wind" float, "WindDirection" varchar, "SiteName" varchar);
CREATE UNIQUE INDEX IF NOT EXISTS "WeatherConditions_ServerId" on "WeatherConditions"("ServerId");
CREATE INDEX IF NOT EXISTS "WeatherConditions_LastUpdated" on "WeatherConditions"("LastUpdated");
CREATE INDEX IF NOT EXISTS "WeatherConditions_Deleted" on "WeatherConditions"("Deleted");
-- Links a trip to the weather read during it; folded into WeatherConditions by migration 8.
CREATE TABLE IF NOT EXISTS "TripConditions" ("Id" integer primary key autoincrement not null, "TripId" integer not null, "WeatherConditionsId" integer not null, "Timestamp" integer not null);

CREATE TABLE IF NOT EXISTS "TripPathPoints" ("Id" integer primary key autoincrement not null, "ServerId" integer, "ShouldSync" integer not null, "DidFailToSync" integer not null, "SyncFailureReason" varchar, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar,
  "TripId" integer not null, "Latitude" float not null, "Longitude" float not null, "Timestamp" integer not null, "TimestampDto" varchar, "PointType" integer not null);
CREATE UNIQUE INDEX IF NOT EXISTS "TripPathPoints_ServerId" on "TripPathPoints"("ServerId");
CREATE INDEX IF NOT EXISTS "TripPathPoints_LastUpdated" on "TripPathPoints"("LastUpdated");
CREATE INDEX IF NOT EXISTS "idx_tripPathPoints_tripId" on "TripPathPoints"("TripId");
CREATE INDEX IF NOT EXISTS "idx_tripPathPoints_deleted" on "TripPathPoints"("Deleted");

CREATE TABLE IF NOT EXISTS "TripCasts" ("Id" integer primary key autoincrement not null, "ServerId" integer, "ShouldSync" integer not null, "DidFailToSync" integer not null, "SyncFailureReason" varchar, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar,
  "TripId" integer not null, "Latitude" float not null, "Longitude" float not null, "MethodId" integer, "Timestamp" integer not null, "TimestampDto" varchar, "UserGearSnapshotId" integer);
CREATE UNIQUE INDEX IF NOT EXISTS "TripCasts_ServerId" on "TripCasts"("ServerId");
CREATE INDEX IF NOT EXISTS "TripCasts_LastUpdated" on "TripCasts"("LastUpdated");
CREATE INDEX IF NOT EXISTS "TripCasts_Deleted" on "TripCasts"("Deleted");
CREATE INDEX IF NOT EXISTS "TripCasts_TripId" on "TripCasts"("TripId");

CREATE TABLE IF NOT EXISTS "TripMethods" ("Id" integer primary key autoincrement not null, "ServerId" integer, "ShouldSync" integer not null, "DidFailToSync" integer not null, "SyncFailureReason" varchar, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar,
  "TripId" integer not null, "MethodId" integer not null, "Timestamp" integer not null, "TimestampDto" varchar);
CREATE UNIQUE INDEX IF NOT EXISTS "TripMethods_ServerId" on "TripMethods"("ServerId");
CREATE INDEX IF NOT EXISTS "TripMethods_LastUpdated" on "TripMethods"("LastUpdated");
CREATE INDEX IF NOT EXISTS "TripMethods_Deleted" on "TripMethods"("Deleted");
CREATE INDEX IF NOT EXISTS "TripMethods_TripId" on "TripMethods"("TripId");

CREATE TABLE IF NOT EXISTS "TripTimeTracking" ("Id" integer primary key autoincrement not null, "ServerId" integer, "ShouldSync" integer not null, "DidFailToSync" integer not null, "SyncFailureReason" varchar, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar,
  "TripId" integer not null, "TripEventType" integer not null, "EventTime" integer not null, "EventTimeDto" varchar, "Duration" integer, "ConnectionType" varchar, "IsConnected" integer, "DeviceId" varchar);
CREATE UNIQUE INDEX IF NOT EXISTS "TripTimeTracking_ServerId" on "TripTimeTracking"("ServerId");
CREATE INDEX IF NOT EXISTS "TripTimeTracking_LastUpdated" on "TripTimeTracking"("LastUpdated");
CREATE INDEX IF NOT EXISTS "TripTimeTracking_Deleted" on "TripTimeTracking"("Deleted");
CREATE INDEX IF NOT EXISTS "TripTimeTracking_TripId" on "TripTimeTracking"("TripId");

CREATE TABLE IF NOT EXISTS "TripSpecies" ("ID" integer primary key autoincrement not null, "ServerId" integer not null, "SyncID" varchar, "TripId" integer not null, "SpeciesID" integer not null);
CREATE INDEX IF NOT EXISTS "TripSpecies_ServerId" on "TripSpecies"("ServerId");
CREATE INDEX IF NOT EXISTS "TripSpecies_TripId" on "TripSpecies"("TripId");

CREATE TABLE IF NOT EXISTS "UserBadges" ("Id" integer primary key autoincrement not null, "ServerId" integer, "ShouldSync" integer not null, "DidFailToSync" integer not null, "SyncFailureReason" varchar, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar,
  "Type" integer not null, "BrandId" integer not null, "TripId" integer, "Earned" varchar, "Level" integer not null, "Seen" integer not null);
CREATE UNIQUE INDEX IF NOT EXISTS "UserBadges_ServerId" on "UserBadges"("ServerId");
CREATE INDEX IF NOT EXISTS "UserBadges_LastUpdated" on "UserBadges"("LastUpdated");
CREATE INDEX IF NOT EXISTS "UserBadges_Deleted" on "UserBadges"("Deleted");

CREATE TABLE IF NOT EXISTS "Tournaments" ("Id" integer primary key not null, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar, "ImageUrl" varchar, "TournamentType" integer not null, "Name" varchar, "Description" varchar,
  "StartDto" varchar, "Start" integer not null, "EndDto" varchar, "End" integer not null, "Participants" integer not null, "TargetCatchCount" integer not null, "IsActive" integer not null);
CREATE INDEX IF NOT EXISTS "Tournaments_Deleted" on "Tournaments"("Deleted");

CREATE TABLE IF NOT EXISTS "Participants" ("Id" integer primary key autoincrement not null, "ServerId" integer, "ShouldSync" integer not null, "DidFailToSync" integer not null, "SyncFailureReason" varchar, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar,
  "TournamentId" integer not null, "Created" integer not null, "CreatedDto" varchar, "Completed" integer, "CompletedDto" varchar, "CompletionPercent" float not null);
CREATE UNIQUE INDEX IF NOT EXISTS "Participants_ServerId" on "Participants"("ServerId");
CREATE UNIQUE INDEX IF NOT EXISTS "Participants_TournamentId" on "Participants"("TournamentId");
CREATE INDEX IF NOT EXISTS "Participants_LastUpdated" on "Participants"("LastUpdated");
CREATE INDEX IF NOT EXISTS "Participants_Deleted" on "Participants"("Deleted");

CREATE TABLE IF NOT EXISTS "Packs" ("Id" integer primary key autoincrement not null, "ServerId" varchar(36), "ShouldSync" integer not null, "DidFailToSync" integer not null, "SyncFailureReason" varchar, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar,
  "AuthorId" varchar(36) not null, "Name" varchar, "Notes" varchar, "CenterLat" float not null, "CenterLon" float not null, "Created" integer not null, "CreatedDto" varchar);
CREATE UNIQUE INDEX IF NOT EXISTS "Packs_ServerId" on "Packs"("ServerId");
CREATE INDEX IF NOT EXISTS "Packs_LastUpdated" on "Packs"("LastUpdated");
CREATE INDEX IF NOT EXISTS "Packs_Deleted" on "Packs"("Deleted");
CREATE TABLE IF NOT EXISTS "PackWaypoints" ("Id" integer primary key autoincrement not null, "PackId" integer not null, "WaypointId" integer not null);

CREATE TABLE IF NOT EXISTS "GearTypes" ("Id" integer primary key not null, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar, "Name" varchar);
CREATE TABLE IF NOT EXISTS "GearCategories" ("Id" integer primary key not null, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar, "Name" varchar, "GearTypeId" integer not null);
CREATE TABLE IF NOT EXISTS "Colors" ("Id" integer primary key not null, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar, "Name" varchar, "Hex" varchar);
CREATE TABLE IF NOT EXISTS "Brands" ("Id" integer primary key not null, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar, "Name" varchar, "ImageUrl" varchar, "Featured" integer not null, "LogoUrlSquare" varchar, "LogoUrlWide" varchar,
  "WideImageOnWhiteUrl" varchar, "BrandBackgroundColor" varchar, "BrandForegroundColor" varchar, "BadgeBackgroundColor" varchar, "BadgeForegroundColor" varchar);
CREATE TABLE IF NOT EXISTS "GearFamilies" ("Id" integer primary key not null, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar, "Name" varchar, "Description" varchar, "Price" float, "Discontinued" integer not null, "DiscontinuedDto" varchar,
  "ImageUrl" varchar, "ShopUrl" varchar, "BrandId" integer, "GearTypeId" integer not null, "GearCategoryId" integer, "ConnectedDeviceType" integer);
CREATE TABLE IF NOT EXISTS "GearItems" ("Id" integer primary key not null, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar, "Upc" varchar, "ColorName" varchar, "SwatchUrl" varchar, "Price" float, "Discontinued" integer, "DiscontinuedDto" varchar,
  "ImageUrl" varchar, "GearFamilyId" integer not null);
CREATE TABLE IF NOT EXISTS "GearItemProperties" ("Id" integer primary key autoincrement not null, "GearItemId" integer not null, "Key" varchar, "Value" varchar);
CREATE INDEX IF NOT EXISTS "GearTypes_LastUpdated" on "GearTypes"("LastUpdated");
CREATE INDEX IF NOT EXISTS "GearCategories_LastUpdated" on "GearCategories"("LastUpdated");
CREATE INDEX IF NOT EXISTS "Colors_LastUpdated" on "Colors"("LastUpdated");
CREATE INDEX IF NOT EXISTS "Brands_LastUpdated" on "Brands"("LastUpdated");
CREATE INDEX IF NOT EXISTS "GearFamilies_LastUpdated" on "GearFamilies"("LastUpdated");
CREATE INDEX IF NOT EXISTS "GearItems_LastUpdated" on "GearItems"("LastUpdated");

CREATE TABLE IF NOT EXISTS "UserGear" ("Id" integer primary key autoincrement not null, "ServerId" integer, "ShouldSync" integer not null, "DidFailToSync" integer not null, "SyncFailureReason" varchar, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar,
  "UserId" varchar, "GearFamilyId" integer not null, "GearItemId" integer, "ImageUrl" varchar, "Notes" varchar, "Created" integer not null, "CreatedDto" varchar, "DeviceId" varchar);
CREATE UNIQUE INDEX IF NOT EXISTS "UserGear_ServerId" on "UserGear"("ServerId");
CREATE INDEX IF NOT EXISTS "UserGear_LastUpdated" on "UserGear"("LastUpdated");
CREATE INDEX IF NOT EXISTS "UserGear_Deleted" on "UserGear"("Deleted");
CREATE TABLE IF NOT EXISTS "UserGearProperties" ("Id" integer primary key autoincrement not null, "UserGearId" integer not null, "Key" varchar, "Value" varchar);
CREATE TABLE IF NOT EXISTS "UserRigs" ("Id" integer primary key autoincrement not null, "ServerId" integer, "ShouldSync" integer not null, "DidFailToSync" integer not null, "SyncFailureReason" varchar, "LastUpdated" integer not null, "LastUpdatedDto" varchar, "Deleted" integer, "DeletedDto" varchar,
  "UserId" varchar, "UserLineId" integer, "UserReelId" integer, "UserRodId" integer, "Name" varchar, "Notes" varchar, "ImageUrl" varchar, "CreatedDto" varchar);
CREATE UNIQUE INDEX IF NOT EXISTS "UserRigs_ServerId" on "UserRigs"("ServerId");
CREATE INDEX IF NOT EXISTS "UserRigs_LastUpdated" on "UserRigs"("LastUpdated");
CREATE INDEX IF NOT EXISTS "UserRigs_Deleted" on "UserRigs"("Deleted");
CREATE TABLE IF NOT EXISTS "UserGearSnapshots" ("Id" integer primary key autoincrement not null);
CREATE TABLE IF NOT EXISTS "UserGearReferences" ("UserGearSnapshotId" integer not null, "Id" integer not null, "Type" varchar);
