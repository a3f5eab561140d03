/*
 * Sets up the on-disk store for every local-storage test. Each instance creates a unique temp
 * folder and registers it in the MvvmCross container as the device's app-data directory. It adds
 * an in-memory preferences provider when none is registered yet, and optionally migrates to the
 * latest version. Dispose clears the SQLite connection pools and then deletes the folder. Tests
 * share static container state and the database path, so the collection turns off parallel runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using FluentMigrator.Runner;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using MvvmCross;
using PelraRio;
using PelraRio.LocalStorage;
using PelraRio.LocalStorage.Repository;
using PelraRio.OldModels;
using Xunit;

namespace LorveNex.Tests.LocalStorage
{
    // The store lives in static state (the app-data folder the device gives, one database file),
    // so these tests run alone.
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class StoreCollection
    {
        public const string Name = "LocalStorage";
    }

    /// <summary>
    /// Each test gets a new app-data folder, handed to the app the way the platform does it (an
    /// IDeviceSpecific in the container), and a database migrated the way App.RunMigrations does.
    /// </summary>
    [Collection(StoreCollection.Name)]
    public abstract class StoreTestBase : IDisposable
    {
        /// <summary>
        /// A new Guid per instance gives each test its own folder, so no file left by one test
        /// reaches the next.
        /// </summary>
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "lorvenex-store-" + Guid.NewGuid().ToString("N"));

        protected StoreTestBase(bool migrate = true)
        {
            Directory.CreateDirectory(DataFolder);
            var ioc = Mvx.IoCProvider;
            // Registered again on every construction, replacing the previous test's device so the
            // app-data folder switches to this test's one.
            ioc.RegisterSingleton<IDeviceSpecific>(new TestDevice(DataFolder));
            // The container outlives single tests, so preferences are registered only once, and
            // the same in-memory values carry over to later tests.
            if (!ioc.TryResolve<IPreferencesProvider>(out _))
                ioc.RegisterSingleton<IPreferencesProvider>(new TestPreferences());
            if (migrate)
                Migrate();
        }

        /// <summary>The runner as App.CreateServices builds it.</summary>
        protected static ServiceProvider CreateServices() => new ServiceCollection()
            .AddFluentMigratorCore()
            .ConfigureRunner(rb => rb
                .AddSQLite(compatibilityMode: CompatibilityMode.LOOSE)
                .WithGlobalConnectionString($"Data Source={RepositoryBase.DatabaseFilePath}")
                .ScanIn(typeof(PelraRio.LocalStorage.Migrations.Baseline).Assembly).For.Migrations())
            .AddLogging(lb => lb.AddFluentMigratorConsole())
            .BuildServiceProvider(false);

        /// <summary>App.RunMigrations' order: corruption check first, then the runner.</summary>
        protected static void Migrate(long? version = null)
        {
            // A corrupt file fails the test here, before the runner ever opens it.
            Assert.False(LocalDataService.IsDatabaseCorrupt());
            // The provider is disposed when the method returns, releasing the runner's connection
            // before the test opens its own.
            using var services = CreateServices();
            var runner = services.GetRequiredService<IMigrationRunner>();
            // A version stops migrating at that step, which lets a test start from an intermediate
            // schema; null applies every migration.
            if (version == null) runner.MigrateUp(); else runner.MigrateUp(version.Value);
        }

        public void Dispose()
        {
            // Pooled connections keep the database file open, so the pools are cleared before
            // deleting. An IOException on delete is swallowed so cleanup cannot fail a test.
            SqliteConnection.ClearAllPools();
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        }

        /// <summary>
        /// Only the app-data folder matters to the store; every other member returns a fixed value.
        /// </summary>
        private sealed class TestDevice : IDeviceSpecific
        {
            private readonly string _folder;
            public TestDevice(string folder) => _folder = folder;
            public string GetAppDataDirectory() => _folder;
            public Version Version => new Version(1, 0);
            public string AppProtocolVersion => "1";
            public Platform Platform => default;
            public ClientBaseModel GetDeviceInfo() => new ClientBaseModel();
            public Task PlaySoundAsyncDevice(DeviceSounds soundToPlay) => Task.CompletedTask;
            public int OsMajorVersion => 0;
            public string AppName => "tests";
            public bool IsInForeground => true;
            public bool ScreenIsOn => true;
            public string ClipboardText { get; set; }
            public string NotificationToken => null;
        }

        /// <summary>
        /// Backed by a dictionary; a missing key or a value of another type reads back as null,
        /// false or 0.
        /// </summary>
        private sealed class TestPreferences : IPreferencesProvider
        {
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
            public void SavePreferenceString(string key, string value) => _values[key] = value;
            public void SavePreferenceInt(string key, int value) => _values[key] = value;
            public void SavePreferenceBool(string key, bool value) => _values[key] = value;
            public string GetPreferenceString(string key) => _values.TryGetValue(key, out var v) ? v as string : null;
            public bool GetPreferenceBool(string key) => _values.TryGetValue(key, out var v) && v is bool b && b;
            public int GetPreferenceInt(string key) => _values.TryGetValue(key, out var v) && v is int i ? i : 0;
            public void RemovePreference(string key) => _values.Remove(key);
        }
    }
}
