/*
 * Sets up the shared MvvmCross application and its local database. Initialize sends unhandled and
 * unobserved task exceptions to LoggingService. It then registers the repositories, data services,
 * sync helpers, badge checks and other services in the Mvx container, sets AppStartViewModel as
 * the start screen and asks DataManager to refresh the token if needed. RunMigrations is static
 * and separate from Initialize. It removes a corrupt SQLite file, builds a FluentMigrator runner
 * on RepositoryBase.DatabaseFilePath and, when migrations are pending, backs up an existing file,
 * migrates up, repairs timestamps and vacuums. The backup resolves ApiService from the Mvx
 * container, so it relies on Initialize's registration.
 */
using JalvoTro.Web.Api.Models;
using PelraRio.Common.Adapters;
using PelraRio.Common.Managers;
using PelraRio.Common.Services.Adjust;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Location;
using PelraRio.Common.Services.Ralvitor;
using PelraRio.Common.Services.Sync;
using PelraRio.Common.Services.Sync.Helpers;
using PelraRio.Common.Services.Sync.Helpers.Gear.UserGear;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels;
using PelraRio.LocalStorage;
using PelraRio.LocalStorage.Repository;
using PelraRio.LocalStorage.Repository.Gear;
using PelraRio.LocalStorage.Repository.Gear.UserGear;
using PelraRio.LocalStorage.Repository.Geography;
using PelraRio.LocalStorage.Repository.Tournaments;
using PelraRio.LocalStorage.Repository.Trips;
using FluentMigrator.Runner;
using Microsoft.Extensions.DependencyInjection;
using MvvmCross.ViewModels;
using Nito.AsyncEx.Synchronous;
using System;
using System.IO;
using System.Threading.Tasks;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Badges;
using PelraRio.Common.Services.Badges.Checks;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Device;
using PelraRio.Common.Services.Esri;
using PelraRio.Common.Services.Mapping;
using PelraRio.Common.Services.Sync.Helpers.Tournaments;
using PelraRio.Common.Services.Trips;
using PelraRio.Common.Services.WaterData;
using PelraRio.Common.Services.WeatherData;
using MvvmCross;
using MvvmCross.IoC;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PelraRio.Common.AppStart
{
    /// <summary>
    /// MvvmCross application class whose Initialize override fills the Mvx container.
    /// </summary>
    public class App: MvxApplication
    {
        /// <summary>
        /// Every key is "App." plus a name, but the string does not always match the field name.
        /// For example, ShouldPresentPopupAd is "App.ShouldPresentPremiumUpsell". Changing a string
        /// value, not a field name, changes which stored entry is read.
        /// </summary>
        public struct SettingsKeys
        {
            private const string Prefix = "App.";
            /// <summary>
            /// nameof yields the field's own name, so this key is "App.ShouldRequestFeedback", and
            /// renaming this field also changes the key.
            /// </summary>
            public const string ShouldRequestFeedback = Prefix + nameof(ShouldRequestFeedback);
            public const string ShouldPresentPopupAd = Prefix + "ShouldPresentPremiumUpsell";
            public const string UserHasSeenBullseyeTutorial = Prefix + "HasSeenBullseyeTutorial";
            public const string UserHasSeenRalvitorBullseyeTutorial = Prefix + "HasSeenRalvitorBullseyeTutorial";
            public const string UserHasSeenVirtualRodTutorial = Prefix + "HasSeenVirtualRodTutorial";
            public const string UserHasSeenBullseyeProTutorial = Prefix + "HasSeenBullseyeProTutorial";
        }

        /// <summary>
        /// Static and initialised to null, so one value is shared app-wide rather than held by any
        /// view model.
        /// </summary>
        public static string PendingUrlNavigation { get; set; } = null;

        /// <summary>
        /// Only registers types, the start view model and, last, the token refresh. Everything is
        /// registered before RegisterAppStart and DataManager.RefreshTokenIfNeeded, so whatever
        /// they resolve through Mvx.IoCProvider already exists.
        /// </summary>
        public override void Initialize()
        {
            var ioc = Mvx.IoCProvider;
            // Exceptions that reach the top of any thread are only logged here; the handler does
            // not stop them.
            AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
                                                              {
                                                                  LoggingService.LogException(
                                                                      (Exception) args.ExceptionObject);
                                                              };
            // This event fires when a faulted Task nobody observed is finalized, so the log entry
            // can appear well after the failure itself.
            TaskScheduler.UnobservedTaskException += (sender, args) => { LoggingService.LogException(args.Exception); };
            // RegisterType gives a new instance on each resolve. RegisterSingleton with a factory
            // and LazyConstructAndRegisterSingleton build one instance on first resolve, so every
            // resolver of, for example, SyncTrips gets the same object.
            ioc.RegisterType<LocalDataService>();

            // Adapters
            ioc.RegisterType<BrandedOnboardingNavigationAdapter>();
            // GetPreferred is passed as the factory, so the palette is chosen once, on first
            // resolve, and then kept.
            ioc.RegisterSingleton<IAppColorPalette>(AppColorPaletteExtensions.GetPreferred);

            // Repositories
            ioc.RegisterType<SpeciesRepository>();
            // Repositories are transient: each resolve constructs a new repository instance.
            ioc.RegisterType<SubSpeciesRepository>();
            ioc.RegisterType<TripRepository>();
            ioc.RegisterType<BodyOfWaterRepository>();
            ioc.RegisterType<TripParticipantRepository>();
            ioc.RegisterType<WaypointRepository>();
            ioc.RegisterType<PackWaypointRepository>();
            ioc.RegisterType<PackRepository>();
            ioc.RegisterType<UserGearReferenceRepository>();
            ioc.RegisterType<GearSnapshotRepository>();
            ioc.RegisterType<ICatchRepository, CatchRepository>();
            ioc.RegisterType<WeatherConditionsRepository>();
            ioc.RegisterType<TripPathRepository>();
            ioc.RegisterType<TripCastRepository>();
            ioc.RegisterType<MethodRepository>();
            ioc.RegisterType<TripMethodRepository>();
            ioc.RegisterType<TripTimeTrackingRepository>();
            ioc.RegisterType<SubscriptionRepository>();
            ioc.RegisterType<TournamentRepository>();
            ioc.RegisterType<ParticipantRepository>();
            ioc.RegisterType<ColorRepository>();
            ioc.RegisterType<GearTypeRepository>();
            ioc.RegisterType<GearCategoryRepository>();
            ioc.RegisterType<BrandRepository>();
            ioc.RegisterType<GearFamilyRepository>();
            ioc.RegisterType<GearItemRepository>();
            ioc.RegisterType<GearItemPropertyRepository>();
            ioc.RegisterType<UserBadgeRepository>();
            ioc.RegisterType<UserRigRepository>();
            ioc.RegisterType<UserGearRepository>();
            ioc.RegisterType<UserGearPropertyRepository>();

            // Data Services
            ioc.RegisterType<FlyDataService>();
            // The Ralvitor service and its data service are interface-mapped singletons built on
            // first resolve, unlike the transient data services around them.
            ioc.LazyConstructAndRegisterSingleton<IRalvitorService, RalvitorService>();
            ioc.LazyConstructAndRegisterSingleton<IRalvitorDataService, RalvitorDataService>();
            ioc.RegisterType<BaitDataService>();
            ioc.RegisterType<FlyCategoryDataService>();
            ioc.RegisterType<BaitCategoryDataService>();
            ioc.RegisterType<BaitCategoryDataService>();
            ioc.RegisterType<ColorDataService>();
            ioc.RegisterType<BrandDataService>();
            ioc.RegisterType<LureCategoryDataService>();
            ioc.RegisterType<LureCategoryDataService>();
            ioc.RegisterType<LureDataService>();
            ioc.RegisterType<RodCategoryDataService>();
            ioc.RegisterType<RodDataService>();
            ioc.RegisterType<ComboDataService>();
            ioc.RegisterType<ReelDataService>();
            ioc.RegisterType<ReelCategoryDataService>();
            ioc.RegisterType<GearFamilyDataService>();
            ioc.RegisterType<LineDataService>();
            ioc.RegisterType<LineCategoryDataService>();
            ioc.RegisterType<VesselDataService>();
            ioc.RegisterType<UserBaitDataService>();
            ioc.RegisterType<UserLureDataService>();
            ioc.RegisterType<UserFlyDataService>();
            ioc.RegisterType<UserRodDataService>();
            ioc.RegisterType<UserReelDataService>();
            ioc.RegisterType<UserLineDataService>();
            ioc.RegisterType<UserRigDataService>();
            ioc.RegisterType<UserVesselDataService>();
            ioc.RegisterType<UserConnectedTechDataService>();
            ioc.RegisterType<GearItemDataService>();
            ioc.RegisterType<UserBadgeDataService>();

            // Singletons
            ioc.LazyConstructAndRegisterSingleton<ServiceDefinition.Gear.CurrentGearService, ServiceDefinition.Gear.CurrentGearService>();
            // IoCConstruct resolves constructor arguments from this same container when the
            // singleton is first requested. Their dependencies must be registered by that time,
            // not necessarily before this line.
            ioc.RegisterSingleton(() => ioc.IoCConstruct<Services.Media.MediaService>());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<SyncWaypoints>());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<SyncTrips>());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<SyncWeather>());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<SyncTripPathPoints>());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<SyncTripCasts>());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<SyncTripMethods>());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<SyncTripTimeTracking>());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<SyncUserGear>());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<SyncUserRigs>());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<SyncUserBadges>());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<SyncTournaments>());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<SyncParticipants>());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<SyncPacks>());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<DataUploadService>());
            // Registered only under ILocationService, so resolving the concrete LocationService
            // type does not reach this singleton.
            ioc.RegisterSingleton<ILocationService>(() => ioc.IoCConstruct<Services.Location.LocationService>());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<ApiService>());
            ioc.RegisterType<IAdjustService, AdjustService>();
            ioc.RegisterType<IMapService, MapService>();
            ioc.RegisterSingleton(() => ioc.IoCConstruct<ImageSyncService>());
            // NotificationState and HeartbeatService are created with new, so the container
            // injects nothing into them.
            ioc.RegisterSingleton(() => new NotificationState());
            ioc.RegisterSingleton(() => new HeartbeatService());
            ioc.RegisterType<WaypointDataService, WaypointDataService>();
            ioc.RegisterType<ICatchDataService, CatchDataService>();
            ioc.RegisterType<ISpeciesDataService, SpeciesDataService>();
            ioc.RegisterType<MethodDataService>();
            ioc.RegisterType<TripDataService>();
            ioc.RegisterType<WeatherConditionsDataService>();
            ioc.RegisterType<SubscriptionDataService>();
            // Like the two above, constructed directly rather than through IoCConstruct, so no
            // dependencies are injected.
            ioc.RegisterSingleton<IUsgsGageService>(() => new UsgsGageService());
            ioc.RegisterSingleton(() => new WeatherDataService());
            ioc.RegisterSingleton(() => ioc.IoCConstruct<TripService>());
            ioc.RegisterSingleton<IDevicesService>(() => ioc.IoCConstruct<DevicesService>());
            ioc.RegisterSingleton<IConnectivityMonitor>(() => ioc.IoCConstruct<ConnectivityMonitor>());
            ioc.RegisterSingleton<IZaldevanServiceBootstrapper>(() => new ZaldevanServiceBootstrapper());
            ioc.RegisterType<AddGearNavigationAdapter, AddGearNavigationAdapter>();
            ioc.RegisterType<IEsriService, EsriService>();
            ioc.RegisterType<EsriGeocoder, EsriGeocoder>();
            ioc.RegisterSingleton<IBadgesService>(() => ioc.IoCConstruct<BadgesService>());
            // Each badge check is registered under its concrete type as a lazy singleton, so a
            // check is built only when something first resolves it.
            ioc.LazyConstructAndRegisterSingleton<NumberOfCatchesCheck, NumberOfCatchesCheck>();
            ioc.LazyConstructAndRegisterSingleton<NumberOfSpeciesCheck, NumberOfSpeciesCheck>();
            ioc.LazyConstructAndRegisterSingleton<NumberOfTripsCheck, NumberOfTripsCheck>();
            ioc.LazyConstructAndRegisterSingleton<NumberOfTripsByMotorCheck, NumberOfTripsByMotorCheck>();
            ioc.LazyConstructAndRegisterSingleton<NumberOfTripsByPaddleCheck, NumberOfTripsByPaddleCheck>();
            ioc.LazyConstructAndRegisterSingleton<NumberOfTripsByFootCheck, NumberOfTripsByFootCheck>();
            ioc.LazyConstructAndRegisterSingleton<CatchSharesCheck, CatchSharesCheck>();
            ioc.LazyConstructAndRegisterSingleton<GearSharesCheck, GearSharesCheck>();
            ioc.LazyConstructAndRegisterSingleton<TripSharesCheck, TripSharesCheck>();
            ioc.LazyConstructAndRegisterSingleton<WaypointSharesCheck, WaypointSharesCheck>();
            ioc.LazyConstructAndRegisterSingleton<TimesGearUsedCheck, TimesGearUsedCheck>();
            ioc.LazyConstructAndRegisterSingleton<FriendsDataService, FriendsDataService>();
            ioc.LazyConstructAndRegisterSingleton<ChallengeDataService, ChallengeDataService>();

            // Start Page
            RegisterAppStart<AppStartViewModel>();

            DataManager.RefreshTokenIfNeeded();
        }

        /// <summary>
        /// Static and not called from Initialize, so the caller decides when it runs. Any failure
        /// inside is logged and swallowed, and the database stays in whatever state the failing
        /// step left it.
        /// </summary>
        public static void RunMigrations()
        {
            try
            {
                // The corrupt file is deleted before the runner is built. The File.Exists check
                // below then finds no file, the backup is skipped and every migration is applied
                // from the baseline.
                if (LocalDataService.IsDatabaseCorrupt())
                    LocalDataService.DeleteLocalDatabase("Corrupted Database");

                var serviceProvider = CreateServices();

                var runner = serviceProvider.GetRequiredService<IMigrationRunner>();

                // True only when the database file is already on disk. It is false on first
                // install or after the deletion above.
                var migrationsExist = File.Exists(RepositoryBase.DatabaseFilePath);
                var hasPending = runner.HasMigrationsToApplyUp();

                // With nothing pending, the repairs and vacuum are skipped too, so they run only
                // alongside a batch of new migrations.
                if (hasPending)
                {
                    // Only an existing file is backed up; a database created by this run has
                    // nothing to send.
                    if (migrationsExist)
                        SendDatabaseBackup();

                    runner.MigrateUp();

                    // The repairs run after MigrateUp, so they act on the upgraded schema. The
                    // first two are each gated by their own LocalDataService flag, while the
                    // weather repair is called unconditionally.
                    if (LocalDataService.ShouldRepairBrokenTimestamps)
                        LocalDataService.RepairBrokenTimestamps();

                    if (LocalDataService.ShouldRepairBrokenTimestamps2)
                        LocalDataService.RepairBrokenTimestamps2();

                    LocalDataService.RepairBrokenWeatherTimestampsIfNeeded();

                    // Vacuum runs last, so it compacts the file after both the schema changes and
                    // the repairs.
                    LocalDataService.Vacuum();
                }
            }
            catch (Exception ex)
            {
                // Catches runner, repair and backup-start errors alike, so RunMigrations itself
                // never throws.
                LoggingService.LogException(ex, "Error occurred during migrations!");
            }
        }

        /// <summary>
        /// Configure the dependency injection services
        /// </summary>
        private static IServiceProvider CreateServices()
        {
            // Builds a separate Microsoft DI container used only for FluentMigrator, distinct from
            // the Mvx container. Its connection string targets the same path that RunMigrations
            // checks.
            string dbStoragePath = RepositoryBase.DatabaseFilePath;

            // Passing false to BuildServiceProvider turns off scope validation for this container.
            return new ServiceCollection()
                // Add common FluentMigrator services
                .AddFluentMigratorCore()
                .ConfigureRunner(rb => rb
                    // Add SQLite support to FluentMigrator; loose mode skips the foreign keys that
                    // SQLite cannot add to an existing table (migrations 7 and 8) instead of failing.
                    .AddSQLite(compatibilityMode: CompatibilityMode.LOOSE)
                    // Set the connection string
                    .WithGlobalConnectionString($"Data Source={dbStoragePath}")
                    // Define the assembly containing the migrations
                    .ScanIn(typeof(PelraRio.LocalStorage.Migrations.Baseline).Assembly).For.Migrations())
                // Enable logging to console in the FluentMigrator way
                .AddLogging(lb => lb.AddFluentMigratorConsole())
                // Build the service provider
                .BuildServiceProvider(false);
        }

        /// <summary>
        /// Returns quietly when the file is missing. Otherwise it uploads the file through
        /// ApiService resolved from Mvx. A failed upload is only logged as an event; it is not
        /// retried or thrown.
        /// </summary>
        public static async Task SendDatabaseBackup()
        {
            if (!File.Exists(RepositoryBase.DatabaseFilePath)) return;

            var apiService = Mvx.IoCProvider.Resolve<ApiService>();
            var dbBackupRequest = await apiService.UploadUserDatabaseFile(RepositoryBase.DatabaseFilePath);
            if (dbBackupRequest.Failure)
            {
                LoggingService.LogEvent("Local user db backup failed", dbBackupRequest.FailureMessage);
            }
        }
    }
}
