-- Species and sub-species become server-synced lists; the sync-down columns are added by the migration.
CREATE TABLE IF NOT EXISTS "Species" ("Id" integer primary key not null, "Name" varchar);
CREATE TABLE IF NOT EXISTS "SubSpecies" ("Id" integer primary key not null, "Name" varchar, "SpeciesId" integer not null, "WaterType" integer not null);
