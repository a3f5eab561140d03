using PelraRio.Common.Models;
using MvvmCross.Plugin.Location;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PelraRio.Common.Services.Location.Filters
{
    /// <summary>
    /// Averages recent observations weighted by an error budget: each reading adds an error share
    /// and the oldest are dropped once the shares sum past 1.
    /// </summary>
    public class KalmanWannabeFilter : FilterBase, ILocationPrediction
    {
        public class DataWithError
        {
            public MvxGeoLocation Location { get; set; }
            public double Error { get; set; }
        }

        private readonly int _maxScore;
        private const string _cacheFileName = "KalmanDataCache.json";

        private class KalmanException : Exception { public KalmanException(string message) : base(message) { } }

        /// <summary>
        /// With maxScore 10, a moving reading costs 0.1, so at most 10 are kept; a slow one costs
        /// 0.01, allowing up to 100.
        /// </summary>
        public KalmanWannabeFilter(int maxScore)
        {
            _maxScore = maxScore;
            // Returns true when there is nothing to load (not logged in, or the file was just
            // created), so loading runs only for an existing cache.
            var cacheSuccessfullyCreated = CreateDataCacheIfNeeded();
            if (!cacheSuccessfullyCreated)
            {
                LoadDataCache();
            }
        }

        private List<DataWithError> _data = new List<DataWithError>();

        public void ObservedLocation(MvxGeoLocation observedLocation)
        {
            if(observedLocation == null)
            {
                Message = "No location provided.";
            }
            else
            {
                // New pessimist data should be added with error rise for results to become more optimist.
                double errorOfThisData = 1.0 / _maxScore;

                // A null speed compares false here, so such readings keep the full error share.
                if (observedLocation.Coordinates.Speed < 1) errorOfThisData /= 10.0;
                _data.Add(new DataWithError
                {
                    Location = observedLocation,
                    Error = errorOfThisData,

                });

                // Remove oldest pessimist data to get more accurate results but don't remove optimist data if collected in longer time!
                while (_data.Sum(e => e.Error) > 1)
                {
                    // Removes from the front, so the oldest readings go first; a single reading is
                    // never removed because its share is at most 1 for maxScore of 1 or more.
                    _data.RemoveAt(0);
                }

                // Write the data to the cache
                WriteDataToCache();

                // We calculate simple averages of coordinates to estimate result.
                // And yes, since Earth is shy sphere and interval straight, this could lead to unlucky situations when predicting long distances.
                var latitude = _data.Average(l => l.Location.Coordinates.Latitude);
                var longitude = _data.Average(l => l.Location.Coordinates.Longitude);
                // Only latitude and longitude are set on the estimate; speed, accuracy and
                // timestamp are left at their defaults.
                LocationEstimated = new MvxGeoLocation { Coordinates = { Latitude = latitude, Longitude = longitude } };
            }
        }

        private bool CreateDataCacheIfNeeded()
        {
            // Without a logged-in user there is no user path, so the filter runs purely in memory.
            if (!LoginManager.UserIsLoggedIn) return true;

            if (File.Exists(CachePath))
            {
                // Cache already exists
                return false;
            }
            else
            {
                // Cache doesn't exist, so create it
                CreateCacheFile();
                return true;
            }
        }

        private void LoadDataCache()
        {
            if (!LoginManager.UserIsLoggedIn)
            {
                LoggingService.LogException(new KalmanException("User not logged"), "while attempting to load Kalman data from cache");
                return;
            }

            if (File.Exists(CachePath))
            {
                // Try to load the data
                string dataToLoad = File.ReadAllText(CachePath);

                // Try to deserialize the data
                try
                {
                    // An empty file, as left by ResetDataCache or CreateCacheFile, deserializes to
                    // null and becomes an empty list.
                    _data = JsonConvert.DeserializeObject<List<DataWithError>>(dataToLoad) ?? new List<DataWithError>();
                    LoggingService.LogEvent("Loaded data from Kalman cache");
                }
                catch (Exception e)
                {
                    _data = new List<DataWithError>();
                    LoggingService.LogException(e, "Error Deserializing Kalman cache to C# list");
                }
            }
        }

        private void WriteDataToCache()
        {
            if (!LoginManager.UserIsLoggedIn)
            {
                LoggingService.LogException(new KalmanException("User not logged"), "while attempting to write Kalman data to cache");
                return;
            }

            // Writes only into an existing file; a missing file is left missing and nothing is
            // persisted.
            if (File.Exists(CachePath))
            {
                try
                {
                    // Write data, overwriting previous values
                    string outputString = JsonConvert.SerializeObject(_data);
                    File.WriteAllText(CachePath, outputString);
                }
                catch (Exception e)
                {
                    LoggingService.LogException(e, "Error writing Kalman data list to cache");
                }
            }
        }

        public static void ResetDataCache()
        {
            if (!LoginManager.UserIsLoggedIn) return;
            if (File.Exists(CachePath))
            {
                try
                {
                    // Clear the file
                    File.WriteAllText(CachePath, string.Empty);
                    LoggingService.LogEvent("Reset Kalman cache");
                }
                catch (Exception e)
                {
                    LoggingService.LogException(e, "Error resetting Kalman data cache");
                }
            }
            else
            {
                // If the file doesn't already exist, create it
                CreateCacheFile();
            }
        }

        private static void CreateCacheFile()
        {
            // Create an empty file at the cache path
            FileStream stream = new FileStream(CachePath, FileMode.Create);
            stream.Close();
        }

        /// <summary>
        /// The file lives under the per-user data path, so each user keeps a separate cache.
        /// </summary>
        private static string CachePath => Path.Combine(FileManager.GetUserDataPath(), _cacheFileName);
    }
}
