/*
 * Loads the user's gear from the data services and turns it into list item view models for derived
 * screens. Each loader asks one service for its records; on failure it logs the result and returns
 * an empty list, so a broken service shows no items instead of throwing. Lures, baits and flies
 * are joined into one tackle list, which CategorizeTackleItems then groups. Rigs follow the same
 * path through LoadUserRodComboItems and CategorizeRodComboItems, and kayaks load on their own
 * without a selection command. Item construction catches errors one record at a time, so a bad
 * record is logged and skipped while the rest still appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.Domain.UserGear;
using MvvmCross;

namespace PelraRio.Common.ViewModels.Gear
{
    public class UserGearViewModelBase : ViewModelBase
    {
        /// <summary>
        /// These services are resolved from the MvvmCross container while each instance is being
        /// built, so they must be registered before any derived view model is created.
        /// </summary>
        protected readonly UserLureDataService _userLureDataService = Mvx.IoCProvider.Resolve<UserLureDataService>();
        protected readonly UserBaitDataService _userBaitDataService = Mvx.IoCProvider.Resolve<UserBaitDataService>();
        protected readonly UserFlyDataService _userFlyDataService = Mvx.IoCProvider.Resolve<UserFlyDataService>();
        protected readonly UserRigDataService _userRigDataService = Mvx.IoCProvider.Resolve<UserRigDataService>();
        protected readonly UserVesselDataService _userVesselDataService = Mvx.IoCProvider.Resolve<UserVesselDataService>();
        protected readonly UserReelDataService _userReelDataService = Mvx.IoCProvider.Resolve<UserReelDataService>();

        /// <summary>
        /// Groups items by Category, sorts each group by Name, then orders the groups by
        /// CategoryName. For example, items in Jigs, Spoons and Jigs give two groups, and the Jigs
        /// group holds two items sorted by name.
        /// </summary>
        protected List<UserGearTackleCategoryItemViewModel> CategorizeTackleItems(
            IEnumerable<UserGearTackleItemViewModel> userGearItems)
        {
            var grouped = userGearItems
                .GroupBy(i => i.Category)
                .Select(kvp => new UserGearTackleCategoryItemViewModel(kvp.Key,
                    kvp.OrderBy(i => i.Name)))
                .OrderBy(i => i.CategoryName);
            // Copying into a list runs the deferred query once, so callers get a fixed snapshot.
            return new List<UserGearTackleCategoryItemViewModel>(grouped);
        }

        /// <summary>
        /// The result holds lures, then baits, then flies, not sorted across kinds. A kind whose
        /// load fails adds nothing, and the other kinds still load.
        /// </summary>
        protected List<UserGearTackleItemViewModel> LoadUserTackleItems(ICommand selectedCommand)
        {
            var userLureItems = LoadUserLureItems(selectedCommand);
            var userBaitItems = LoadUserBaitItems(selectedCommand);
            var userFlyItems = LoadUserFlyItems(selectedCommand);

            return userLureItems.Concat(userBaitItems).Concat(userFlyItems).ToList();
        }

        protected List<UserGearTackleItemViewModel> LoadUserLureItems(ICommand selectedCommand)
        {
            var userLureResult = _userLureDataService.GetAll();
            // Payload is read only on success. On failure the caller gets an empty list.
            if (userLureResult.Failure)
            {
                LoggingService.LogServiceResult(userLureResult, "Error getting user lures");
                return new List<UserGearTackleItemViewModel>();
            }

            return ViewModelsForUserGears(userLureResult.Payload, selectedCommand);
        }

        protected List<UserGearTackleItemViewModel> LoadUserBaitItems(ICommand selectedCommand)
        {
            var userBaitResult = _userBaitDataService.GetAll();
            if (userBaitResult.Failure)
            {
                LoggingService.LogServiceResult(userBaitResult, "Error getting user baits");
                return new List<UserGearTackleItemViewModel>();
            }

            return ViewModelsForUserGears(userBaitResult.Payload, selectedCommand);
        }

        protected List<UserGearTackleItemViewModel> LoadUserFlyItems(ICommand selectedCommand)
        {
            var userFlyResult = _userFlyDataService.GetAll();
            if (userFlyResult.Failure)
            {
                LoggingService.LogServiceResult(userFlyResult, "Error getting user flies");
                return new List<UserGearTackleItemViewModel>();
            }

            return ViewModelsForUserGears(userFlyResult.Payload, selectedCommand);
        }

        /// <summary>
        /// Every item shares the same selectedCommand. ColorPalette is passed as a lambda, so an
        /// item reads the property's value at the time it calls the lambda, not when it was built.
        /// </summary>
        protected List<UserGearTackleItemViewModel> ViewModelsForUserGears(
            IEnumerable<UserGear> userGears, ICommand selectedCommand)
        {
            var userGearItems = new List<UserGearTackleItemViewModel>();
            foreach (var userGear in userGears)
            {
                try
                {
                    userGearItems.Add(new UserGearTackleItemViewModel(userGear, selectedCommand,
                        () => ColorPalette));
                }
                catch (Exception ex)
                {
                    // Only this record is dropped and the loop goes on, so the result can be
                    // shorter than the input.
                    LoggingService.LogException(ex, $"Failed to create view model for user gear {userGear.Id}");
                }
            }

            return userGearItems;
        }

        protected List<UserGearRodComboItemViewModel> LoadUserRodComboItems(ICommand selectedCommand)
        {
            // Rigs are fetched with GetUserRigs rather than GetAll, and failure gives an empty
            // list, as with the other loaders.
            var userRigResult = _userRigDataService.GetUserRigs();
            if (userRigResult.Failure)
            {
                LoggingService.LogServiceResult(userRigResult, "Error getting user rigs");
                return new List<UserGearRodComboItemViewModel>();
            }

            return ViewModelsForUserRigs(userRigResult.Payload, selectedCommand);
        }

        /// <summary>
        /// Kayak items get a palette accessor but no selection command.
        /// </summary>
        protected List<UserKayakItemViewModel> LoadUserKayakItems()
        {
            var userKayakResult = _userVesselDataService.GetAll();
            if (userKayakResult.Failure)
            {
                LoggingService.LogServiceResult(userKayakResult, "Error getting user vessels");
                return new List<UserKayakItemViewModel>();
            }

            return userKayakResult.Payload
                .Select(k => new UserKayakItemViewModel(k,
                    () => ColorPalette))
                .ToList();
        }

        protected List<UserGearRodComboItemViewModel> ViewModelsForUserRigs(
            IEnumerable<UserRig> userRigs, ICommand selectedCommand)
        {
            var userRigItems = new List<UserGearRodComboItemViewModel>();
            foreach (var userRig in userRigs)
            {
                try
                {
                    userRigItems.Add(new UserGearRodComboItemViewModel(userRig, selectedCommand,
                        () => ColorPalette));
                }
                catch (Exception ex)
                {
                    // A rig whose item cannot be built is logged by Id and skipped. The remaining
                    // rigs are still added.
                    LoggingService.LogException(ex, $"Failed to add rig with id {userRig.Id}");
                }
            }

            return userRigItems;
        }

        /// <summary>
        /// Uses the same grouping and ordering as CategorizeTackleItems, applied to rod combo
        /// items.
        /// </summary>
        protected List<UserGearRodComboCategoryItemViewModel> CategorizeRodComboItems(
            IEnumerable<UserGearRodComboItemViewModel> rodComboItems)
        {
            var grouped = rodComboItems
                .GroupBy(i => i.Category)
                .Select(kvp => new UserGearRodComboCategoryItemViewModel(kvp.Key,
                    kvp.OrderBy(i => i.Name)))
                .OrderBy(i => i.CategoryName);
            return new List<UserGearRodComboCategoryItemViewModel>(grouped);
        }
    }
}
