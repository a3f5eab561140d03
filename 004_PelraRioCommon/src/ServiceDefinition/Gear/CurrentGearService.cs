/*
 * Keeps the user's current gear selection in memory and mirrors it to local settings storage. The
 * selection covers bait, lure, fly, rig and vessel, each held as an id plus display text. Start
 * restores the selection from storage. Each Select method updates memory and then rewrites every
 * stored key, and each Clear method nulls both the fields and their keys. Bait, lure and fly
 * exclude each other: selecting one clears the other two. GetCurrentGear merges the selected ids
 * with the rig ids of connected devices into a GearSnapshot, and the string helpers turn
 * selections or snapshots into comma-separated text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage;
using MvvmCross;
using JalvoTro.Shared.Enums;

namespace PelraRio.Common.ServiceDefinition.Gear
{
    public class CurrentGearService
    {
        /// <summary>
        /// These services are resolved from the IoC container when the object is built, so their
        /// registrations must already exist at that point.
        /// </summary>
        private readonly LocalDataService _localDataService = Mvx.IoCProvider.Resolve<LocalDataService>();
        private readonly UserRigDataService _userRigDataService = Mvx.IoCProvider.Resolve<UserRigDataService>();
        private readonly UserFlyDataService _userFlyDataService = Mvx.IoCProvider.Resolve<UserFlyDataService>();
        private readonly UserBaitDataService _userBaitDataService = Mvx.IoCProvider.Resolve<UserBaitDataService>();
        private readonly UserLureDataService _userLureDataService = Mvx.IoCProvider.Resolve<UserLureDataService>();
        /// <summary>
        /// First resolved inside GetCurrentGear, not when the service is constructed.
        /// </summary>
        private readonly Lazy<IDevicesService> _devicesService = new(() => Mvx.IoCProvider.Resolve<IDevicesService>()); // lazy to avoid potential circular IoC

        /// <summary>
        /// Each id is paired with a text. TackleString and AllGearString test the id, not the text,
        /// to decide whether a slot is selected.
        /// </summary>
        public long? UserBaitId { get; private set; }
        public string BaitText { get; private set; }
        public long? UserLureId { get; private set; }
        public string LureText { get; private set; }
        public long? UserFlyId { get; private set; }
        public string FlyText { get; private set; }
        public long? UserRigId { get; private set; }
        public string RigText { get; private set; }
        public long? UserVesselId { get; private set; }
        public string UserVesselText { get; private set; }

        /// <summary>
        /// Builds a flat list with one typed reference per id that is present, in this order: bait,
        /// lure, fly, rig, vessel, then connected tech. Ids are narrowed from long to int by a
        /// cast. Example: bait 5 and rig 9 with nothing else give [UserBait 5, UserRig 9].
        /// </summary>
        public static GearSnapshot GearToSnapshot(long? userBaitId, long? userLureId, long? userFlyId, long? userRigId, long? userKayakId = null, IEnumerable<int> userConnectedTechIds = null)
        {
            var allGear = new List<UserGearReference>();
            if (userBaitId.HasValue)
            {
                allGear.Add(new UserGearReference
                {
                    Id = (int) userBaitId.Value,
                    Type = nameof(UserBait)
                });
            }

            if (userLureId.HasValue)
            {
                allGear.Add(new UserGearReference
                {
                    Id = (int) userLureId.Value,
                    Type = nameof(UserLure)
                });
            }

            if (userFlyId.HasValue)
            {
                allGear.Add(new UserGearReference
                {
                    Id = (int) userFlyId.Value,
                    Type = nameof(UserFly)
                });
            }

            if (userRigId.HasValue)
            {
                allGear.Add(new UserGearReference
                {
                    Id = (int) userRigId.Value,
                    Type = nameof(UserRig)
                });
            }

            // The kayak id parameter is recorded under the UserVessel type name.
            if (userKayakId.HasValue)
            {
                allGear.Add(new UserGearReference
                {
                    Id = (int) userKayakId.Value,
                    Type = nameof(UserVessel)
                });
            }

            // A null or empty collection adds nothing. Otherwise ids keep the caller's order, and
            // duplicates are kept.
            if (userConnectedTechIds?.Any() is true)
            {
                allGear.AddRange(userConnectedTechIds.Select(uct => new UserGearReference
                {
                    Id = uct,
                    Type = nameof(UserConnectedTech)
                }));
            }

            var returnValue = new GearSnapshot
            {
                AllGear = allGear
            };
            return returnValue;
        }

        /// <summary>
        /// Only devices whose linked gear has an id, has the Rig gear type and has Connected status
        /// contribute. Their gear ids become connected-tech references next to the selected ids.
        /// The query is lazy and runs when GearToSnapshot enumerates it.
        /// </summary>
        public async Task<GearSnapshot> GetCurrentGear()
        {
            var currentDevices = await _devicesService.Value.GetCurrentDevices();
            var connectedDeviceIds =
                currentDevices.Where(d => d.UserGear?.Id != null &&
                                          d.UserGear.GearType == GearType.Rig &&
                                          d.ConnectionStatus == Models.Messages.DeviceStatusMessage.StatusEnum.Connected)
                    .Select(d => d.UserGear.Id.Value);
            
            return GearToSnapshot(UserBaitId, UserLureId, UserFlyId, UserRigId, UserVesselId, connectedDeviceIds);
        }

        /// <summary>
        /// Loads the saved selection. Any exception is logged and swallowed, and fields loaded
        /// before the failure keep their values.
        /// </summary>
        public void Start()
        {
            try
            {
                LoadFromCache();
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "Error starting current gear service");
            }
        }

        /// <summary>
        /// Storage keys for every slot. Each literal spells out the "CurrentGearService." prefix in
        /// full.
        /// </summary>
        private struct SettingsKeys
        {
            private const string Prefix = @"CurrentGearService.";
            public const string UserBaitId = @"CurrentGearService.UserBaitId";
            public const string UserBaitName = @"CurrentGearService.UserBaitName";
            public const string UserLureId = @"CurrentGearService.UserLureId";
            public const string UserLureName = @"CurrentGearService.UserLureName";
            public const string UserFlyId = @"CurrentGearService.UserFlyId";
            public const string UserFlyName = @"CurrentGearService.UserFlyName";
            public const string UserRigId = @"CurrentGearService.UserRigId";
            public const string UserRigName = @"CurrentGearService.UserRigName";
            public const string UserVesselId = @"CurrentGearService.UserVesselId";
            public const string UserVesselName = @"CurrentGearService.UserVesselName";
        }

        /// <summary>
        /// Resets every slot in memory and in storage.
        /// </summary>
        public void ClearAllGear()
        {
            ClearTackle();
            ClearRodCombo();
            ClearVessel();
        }

        /// <summary>
        /// Clears all three tackle slots, in both fields and stored keys, and leaves rig and vessel
        /// as they are. SelectBait, SelectLure and SelectFly call this first, which is what makes
        /// tackle a single choice.
        /// </summary>
        public void ClearTackle()
        {
            UserBaitId = null;
            BaitText = null;
            UserLureId = null;
            LureText = null;
            UserFlyId = null;
            FlyText = null;
            ClearTackleCache();
        }

        public void ClearRodCombo()
        {
            UserRigId = null;
            RigText = null;
            ClearRodComboCache();
        }

        public void ClearVessel()
        {
            UserVesselId = null;
            UserVesselText = null;
            ClearVesselCache();
        }

        /// <summary>
        /// Unlike the tackle and vessel selectors, this does not clear first; it overwrites the rig
        /// id and text directly. SaveToCache then writes all ten keys, not only the rig's.
        /// </summary>
        public void SelectRig(long userRigId, string rigText)
        {
            UserRigId = userRigId;
            RigText = rigText;
            SaveToCache();
        }

        /// <summary>
        /// Example: with a lure selected, SelectBait(3, "Worm") clears the lure, sets bait 3, and
        /// saves the lure id and name as null.
        /// </summary>
        public void SelectBait(long userBaitId, string baitText)
        {
            ClearTackle();
            UserBaitId = userBaitId;
            BaitText = baitText;
            SaveToCache();
        }

        public void SelectLure(long userLureId, string lureText)
        {
            ClearTackle();
            UserLureId = userLureId;
            LureText = lureText;
            SaveToCache();
        }

        public void SelectFly(long userFlyId, string flyText)
        {
            ClearTackle();
            UserFlyId = userFlyId;
            FlyText = flyText;
            SaveToCache();
        }

        public void SelectVessel(long vesselId, string vesselText)
        {
            ClearVessel();
            UserVesselId = vesselId;
            UserVesselText = vesselText;
            SaveToCache();
        }

        /// <summary>
        /// Lists the texts of the selected tackle in bait, lure, fly order, joined by ", ". It
        /// returns "—" when nothing is selected. A selected slot whose text is null still adds an
        /// empty entry.
        /// </summary>
        public string TackleString
        {
            get
            {
                var userGearForDisplay = new List<string>();
                if (UserBaitId.HasValue)
                {
                    userGearForDisplay.Add(BaitText);
                }

                if (UserLureId.HasValue)
                {
                    userGearForDisplay.Add(LureText);
                }

                if (UserFlyId.HasValue)
                {
                    userGearForDisplay.Add(FlyText);
                }

                if (userGearForDisplay.Any())
                {
                    return string.Join(", ", userGearForDisplay);
                }

                return "—";
            }
        }

        /// <summary>
        /// Unlike TackleString, this decides by the text itself and skips null or whitespace
        /// entries. Example: ("Rig A", "", null, "Nymph") gives "Rig A, Nymph", and all blank
        /// inputs give "—".
        /// </summary>
        public static string GearToString(string rigText, string baitText, string lureText, string flyText)
        {
            var userGearForDisplay = new List<string>();
            if (!string.IsNullOrWhiteSpace(rigText))
                userGearForDisplay.Add(rigText);
            if (!string.IsNullOrWhiteSpace(baitText))
                userGearForDisplay.Add(baitText);
            if (!string.IsNullOrWhiteSpace(lureText))
                userGearForDisplay.Add(lureText);
            if (!string.IsNullOrWhiteSpace(flyText))
                userGearForDisplay.Add(flyText);

            if (userGearForDisplay.Any())
            {
                return string.Join(", ", userGearForDisplay);
            }

            return "—";
        }

        /// <summary>
        /// Passes empty text for any slot whose id is null, so text left over without an id is not
        /// shown.
        /// </summary>
        public string AllGearString => GearToString(UserRigId.HasValue ? RigText : string.Empty,
            UserBaitId.HasValue ? BaitText : string.Empty,
            UserLureId.HasValue ? LureText : string.Empty,
            UserFlyId.HasValue ? FlyText : string.Empty);

        /// <summary>
        /// Writes every slot, with null for empty ones, so that a later LoadFromCache finds cleared
        /// slots absent or blank and does not set them.
        /// </summary>
        private void SaveToCache()
        {
            _localDataService.SaveSetting(SettingsKeys.UserBaitId, UserBaitId?.ToString());
            _localDataService.SaveSetting(SettingsKeys.UserBaitName, BaitText);
            _localDataService.SaveSetting(SettingsKeys.UserLureId, UserLureId?.ToString());
            _localDataService.SaveSetting(SettingsKeys.UserLureName, LureText);
            _localDataService.SaveSetting(SettingsKeys.UserFlyId, UserFlyId?.ToString());
            _localDataService.SaveSetting(SettingsKeys.UserFlyName, FlyText);
            _localDataService.SaveSetting(SettingsKeys.UserRigId, UserRigId?.ToString());
            _localDataService.SaveSetting(SettingsKeys.UserRigName, RigText);
            _localDataService.SaveSetting(SettingsKeys.UserVesselId, UserVesselId?.ToString());
            _localDataService.SaveSetting(SettingsKeys.UserVesselName, UserVesselText);
        }

        private void ClearTackleCache()
        {
            ClearSetting(SettingsKeys.UserBaitId);
            ClearSetting(SettingsKeys.UserBaitName);
            ClearSetting(SettingsKeys.UserLureId);
            ClearSetting(SettingsKeys.UserLureName);
            ClearSetting(SettingsKeys.UserFlyId);
            ClearSetting(SettingsKeys.UserFlyName);
        }

        private void ClearRodComboCache()
        {
            ClearSetting(SettingsKeys.UserRigId);
            ClearSetting(SettingsKeys.UserRigName);
        }

        private void ClearVesselCache()
        {
            ClearSetting(SettingsKeys.UserVesselId);
            ClearSetting(SettingsKeys.UserVesselName);
        }

        /// <summary>
        /// Each id and name loads on its own. A failed read is logged and that field keeps its
        /// current value, so the load carries on through the remaining keys.
        /// </summary>
        private void LoadFromCache()
        {
            LoadIdFromCache(SettingsKeys.UserBaitId, id => UserBaitId = id);
            LoadNameFromCache(SettingsKeys.UserBaitName, name => BaitText = name);

            LoadIdFromCache(SettingsKeys.UserLureId, id => UserLureId = id);
            LoadNameFromCache(SettingsKeys.UserLureName, name => LureText = name);

            LoadIdFromCache(SettingsKeys.UserFlyId, id => UserFlyId = id);
            LoadNameFromCache(SettingsKeys.UserFlyName, name => FlyText = name);

            LoadIdFromCache(SettingsKeys.UserRigId, id => UserRigId = id);
            LoadNameFromCache(SettingsKeys.UserRigName, name => RigText = name);

            LoadIdFromCache(SettingsKeys.UserVesselId, id => UserVesselId = id);
            LoadNameFromCache(SettingsKeys.UserVesselName, name => UserVesselText = name);
        }

        /// <summary>
        /// A key is cleared by saving null under it.
        /// </summary>
        private void ClearSetting(string settingsKey)
        {
            _localDataService.SaveSetting(settingsKey, null);
        }

        /// <summary>
        /// The callback runs only when the read succeeds and the text parses as a long. Blank or
        /// unparsable text is skipped without logging, and only a failed read is logged. Example:
        /// "42" sets the id to 42, while "abc" leaves it unchanged.
        /// </summary>
        private void LoadIdFromCache(string settingsKey, Action<long> onSuccess)
        {
            var serviceSettingResult = _localDataService.GetSetting(settingsKey);
            if (serviceSettingResult.Success)
            {
                var settingString = serviceSettingResult.Payload;
                if (!string.IsNullOrWhiteSpace(settingString) && long.TryParse(settingString, out var result))
                {
                    onSuccess(result);
                }
            }
            else
            {
                LoggingService.LogServiceResult(serviceSettingResult, $"Error loading {settingsKey} from local storage: {serviceSettingResult.FailureMessage}");
            }
        }

        /// <summary>
        /// Passes the payload through unchanged, including null, so a cleared name sets the text
        /// back to null.
        /// </summary>
        private void LoadNameFromCache(string settingsKey, Action<string> onSuccess)
        {
            var serviceSettingResult = _localDataService.GetSetting(settingsKey);
            if (serviceSettingResult.Success)
            {
                onSuccess?.Invoke(serviceSettingResult.Payload);
            }
            else
            {
                LoggingService.LogServiceResult(serviceSettingResult, $"Error loading {settingsKey} from local storage: {serviceSettingResult.FailureMessage}");
            }
        }

        /// <summary>
        /// Looks up each referenced rig, bait, lure and fly by id and joins their display names in
        /// that order. Vessel and connected-tech references are not shown. A null snapshot yields
        /// "—", but a snapshot with nothing to show yields an empty string.
        /// </summary>
        public string GetTackleStringForSnapshot(GearSnapshot snapshot)
        {
            if (snapshot is null)
                return "—";
            
            var setupString = new List<string>();
            
            var rigReference = snapshot.UserRigReference;
            if (rigReference is not null)
            {
                // Reads the stored rig afresh, so the text reflects the rig's current display name
                // and not the name it had when the snapshot was taken.
                var rigServiceResult = _userRigDataService.Get(rigReference.Id);
                if (rigServiceResult.Failure)
                {
                    LoggingService.LogServiceResult(rigServiceResult, $"Error getting UserRig (id: {rigReference.Id}) for display for existing catch in CatchFishViewModel");
                    //  Continue on to prevent all of the gear from failing just because of this
                }
                else
                {
                    setupString.Add(rigServiceResult.Payload.GetDisplayName());
                }
            }
            
            var baitReference = snapshot.UserBaitReference;
            if (baitReference is not null)
            {
                var baitServiceResult = _userBaitDataService.Get(baitReference.Id);
                if (baitServiceResult.Failure)
                {
                    LoggingService.LogServiceResult(baitServiceResult, $"Error getting UserBait (id: {baitReference.Id}) for display for existing catch in CatchFishViewModel");
                    //  Continue on to prevent all of the gear from failing just because of this
                }
                else
                {
                    setupString.Add(baitServiceResult.Payload.GetDisplayName());
                }
            }
            
            var lureReference = snapshot.UserLureReference;
            if (lureReference is not null)
            {
                var lureServiceResult = _userLureDataService.Get(lureReference.Id);
                if (lureServiceResult.Failure)
                {
                    LoggingService.LogServiceResult(lureServiceResult, $"Error getting UserLure (id: {lureReference.Id}) for display for existing catch in CatchFishViewModel");
                    //  Continue on to prevent all of the gear from failing just because of this
                }
                else
                {
                    setupString.Add(lureServiceResult.Payload.GetDisplayName());
                }
            }
            
            var flyReference = snapshot.UserFlyReference;
            if (flyReference is not null)
            {
                var flyServiceResult = _userFlyDataService.Get(flyReference.Id);
                if (flyServiceResult.Failure)
                {
                    LoggingService.LogServiceResult(flyServiceResult, $"Error getting UserFly (id: {flyReference.Id}) for display for existing catch in CatchFishViewModel");
                    //  Continue on to prevent all of the gear from failing just because of this
                }
                else
                {
                    setupString.Add(flyServiceResult.Payload.GetDisplayName());
                }
            }

            // Failed lookups were logged and left out above, so this joins only the items that
            // resolved.
            if (setupString.Any())
            {
                return string.Join(", ", setupString);
            }

            return string.Empty;
        }
    }
}
