-- Each weather row takes its trip and time from the TripConditions row that linked it to the trip,
-- or else from the waypoint it was read for.
UPDATE "WeatherConditions" SET
  "TripId" = (SELECT tc."TripId" FROM "TripConditions" tc WHERE tc."WeatherConditionsId" = "WeatherConditions"."Id" ORDER BY tc."Id" LIMIT 1),
  "Timestamp" = (SELECT tc."Timestamp" FROM "TripConditions" tc WHERE tc."WeatherConditionsId" = "WeatherConditions"."Id" ORDER BY tc."Id" LIMIT 1);
UPDATE "WeatherConditions" SET
  "TripId" = (SELECT w."TripId" FROM "Waypoints" w WHERE w."WeatherConditionId" = "WeatherConditions"."Id" AND w."TripId" IS NOT NULL ORDER BY w."Id" LIMIT 1),
  "Timestamp" = (SELECT w."Timestamp" FROM "Waypoints" w WHERE w."WeatherConditionId" = "WeatherConditions"."Id" AND w."TripId" IS NOT NULL ORDER BY w."Id" LIMIT 1)
WHERE "TripId" IS NULL;
-- Weather that belonged to no trip cannot be kept once TripId is required.
DELETE FROM "WeatherConditions" WHERE "TripId" IS NULL OR "Timestamp" IS NULL;
