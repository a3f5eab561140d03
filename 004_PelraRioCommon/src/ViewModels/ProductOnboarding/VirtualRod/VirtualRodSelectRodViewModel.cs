/*
 * Drives the onboarding step where the user picks a virtual rod or a rod-and-reel combo and saves
 * it as user gear. Initialize loads the rods for one brand and the combos built on them, and
 * splits them into four lists: spinning or casting, combo or standalone rod. It then selects
 * Casting and Rods. The two segmented controls choose which list is copied into
 * RodModelsForSelectedType. Every selection change clears IsSelected across all four lists, so at
 * most one item is selected. Moving to the next page saves the chosen gear and deletes earlier
 * saves if a later one fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Extensions;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using SpecificRod = PelraRio.Domain.Gear.SpecificRod;
using Color = System.Drawing.Color;

namespace PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod
{
    public class VirtualRodSelectRodViewModel : BaseContentViewModel
    {
        /// <summary>
        /// Built once in LoadAllVirtualRodItems. The segmented controls only choose which of these
        /// lists is shown, so the same item objects and their IsSelected flags are reused when the
        /// user switches back.
        /// </summary>
        private List<VirtualGearItemViewModel> _spinningRods;
        private List<VirtualGearItemViewModel> _castingRods;
        private List<VirtualGearItemViewModel> _spinningCombos;
        private List<VirtualGearItemViewModel> _castingCombos;

        private readonly RodDataService _rodDataService;
        private readonly UserRodDataService _userRodDataService;
        private readonly UserReelDataService _userReelDataService;
        private readonly UserLineDataService _userLineDataService;
        private readonly UserRigDataService _userRigDataService;
        private readonly ComboDataService _comboDataService;

        /// <summary>
        /// Raw load results. When a service call fails, these are left as empty collections, so the
        /// filtering in LoadAllVirtualRodItems still runs.
        /// </summary>
        private SpecificRod[] _allRods;
        private List<Combo> _allCombos;

        /// <summary>
        /// Set from outside. If its task is still pending when the view finishes, ViewDestroy
        /// cancels it so whoever awaits it is released.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override string HeaderText => "Add Gear!";
        public override string DetailsText => "Select the type of virtual rod you have.";

        public override Color CallToActionButtonTextColor => Color.White;

        public override bool ShowCloseButton => false;

        public Color SegmentedControlUnselectedColor => Color.Black;

        public MvxObservableCollection<SegmentedControlItemViewModel> RodTypes { get; private set; }

        public MvxObservableCollection<SegmentedControlItemViewModel> ProductTypes { get; private set; }

        #region Bindable Properties
        /// <summary>
        /// True when the shown list has items, not when a type is chosen. After Initialize's first
        /// command only the product type is set and SelectedType is still null, so the list is
        /// empty and this is false.
        /// </summary>
        public bool RodTypeIsSelected => RodModelsForSelectedType.Any();

        /// <summary>
        /// Computed from the items' flags, so ClearSelection and RodModelSelectedCommand raise its
        /// change notification explicitly.
        /// </summary>
        public bool RodModelIsSelected =>
            RodModelsForSelectedType.Any(i => i.IsSelected);

        private MvxObservableCollection<VirtualGearItemViewModel> _rodModelsForSelectedType = new MvxObservableCollection<VirtualGearItemViewModel>();
        public MvxObservableCollection<VirtualGearItemViewModel> RodModelsForSelectedType
        {
            get => _rodModelsForSelectedType;
            set => SetProperty(ref _rodModelsForSelectedType, value);
        }

        /// <summary>
        /// Index into RodTypes as built in Prepare: 0 is Spinning, 1 is Casting. It stays null
        /// until a rod type command runs.
        /// </summary>
        private int? _selectedType;
        public int? SelectedType
        {
            get => _selectedType;
            set => SetProperty(ref _selectedType, value);
        }
        
        /// <summary>
        /// Index into ProductTypes as built in Prepare: 0 is Combos, 1 is Rods.
        /// </summary>
        private int? _selectedProductType;
        public int? SelectedProductType
        {
            get => _selectedProductType;
            set => SetProperty(ref _selectedProductType, value);
        }

        #endregion

        #region Commands
        /// <summary>
        /// Highlights only the chosen segment, drops any item selection and shows the list for the
        /// new pair of indexes. RodTypes must already exist, so Prepare has to run first.
        /// </summary>
        public IMvxCommand<int> RodTypeSelectedCommand => new MvxCommand<int>(index =>
        {
            if (RodTypes.Count < index)
                return;

            SelectedType = index;

            for (var i = 0; i < RodTypes.Count; i++)
            {
                RodTypes[i].IsSelected = index == i;
            }

            // Clearing before the list changes means a choice made in one list does not survive a
            // switch to another.
            ClearSelection();
            UpdateShownProducts();
            RaisePropertyChanged(nameof(RodTypeIsSelected));
        });

        /// <summary>
        /// Same steps as RodTypeSelectedCommand, applied to the Combos/Rods control.
        /// </summary>
        public IMvxCommand<int> ProductTypeSelectedCommand => new MvxCommand<int>(index =>
        {
            if (ProductTypes.Count < index)
                return;

            SelectedProductType = index;

            for (var i = 0; i < ProductTypes.Count; i++)
            {
                ProductTypes[i].IsSelected = index == i;
            }

            ClearSelection();
            UpdateShownProducts();
            RaisePropertyChanged(nameof(RodTypeIsSelected));
        });

        private void UpdateShownProducts()
        {
            // Both indexes must be set to get a list. For example, (1, 1) gives casting rods and
            // (0, 0) gives spinning combos. A pair with a null or other index gives null, which
            // the next line turns into an empty list.
            var selectedSpecificRods = (SelectedType, SelectedProductType) switch
            {
                (0, 0) => _spinningCombos,
                (0, 1) => _spinningRods,
                (1, 0) => _castingCombos,
                (1, 1) => _castingRods,
                _ => null
            };
            
            // Replaces the contents of the existing collection instead of assigning a new one, so
            // views bound to it keep the same instance.
            RodModelsForSelectedType.ReplaceWith(selectedSpecificRods ?? Enumerable.Empty<VirtualGearItemViewModel>());
        }

        /// <summary>
        /// Clears every list first, so the tapped item is left as the only selected one.
        /// </summary>
        public IMvxCommand<VirtualGearItemViewModel> RodModelSelectedCommand => new MvxCommand<VirtualGearItemViewModel>(item =>
        {
            ClearSelection();

            item.IsSelected = true;

            RaisePropertyChanged(nameof(RodModelIsSelected));
        });

        private void ClearSelection()
        {
            // Walks all four lists, so LoadAllVirtualRodItems must have run before any of the
            // three commands executes.
            foreach (var item in _spinningCombos.Concat(_castingCombos).Concat(_spinningRods).Concat(_castingRods))
            {
                item.IsSelected = false;
            }

            RaisePropertyChanged(nameof(RodModelIsSelected));
        }
        #endregion

        public VirtualRodSelectRodViewModel(RodDataService rodDataService,
            UserRodDataService userRodDataService,
            UserReelDataService userReelDataService, 
            UserLineDataService userLineDataService, 
            UserRigDataService userRigDataService, 
            ComboDataService comboDataService)
        {
            _rodDataService = rodDataService;
            _userRodDataService = userRodDataService;
            _userReelDataService = userReelDataService;
            _userLineDataService = userLineDataService;
            _userRigDataService = userRigDataService;
            _comboDataService = comboDataService;
        }

        /// <summary>
        /// Builds the segment items ahead of Initialize, whose commands index into them. Every
        /// segment starts unselected.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            RodTypes = new MvxObservableCollection<SegmentedControlItemViewModel>(new []
            {
                new SegmentedControlItemViewModel("Spinning", false),
                new SegmentedControlItemViewModel("Casting", false)
            });
            
            ProductTypes = new MvxObservableCollection<SegmentedControlItemViewModel>(new []
            {
                new SegmentedControlItemViewModel("Combos", false),
                new SegmentedControlItemViewModel("Rods", false)
            });
        }

        public override Task Initialize()
        {
            // Loading comes first because the commands below call ClearSelection, which walks the
            // four lists.
            LoadAllVirtualRodItems();

            // Product type goes first, then rod type. Only after both has the pair become (1, 1),
            // so the casting rods list is what the user sees at start.
            ProductTypeSelectedCommand.Execute(1);
            RodTypeSelectedCommand.Execute(1);

            return base.Initialize();
        }

        private void LoadAllVirtualRodItems()
        {
            // Only virtual rods for one fixed brand name are requested.
            var allRodsServiceResult = _rodDataService.GetVirtualRodsForBrandName("Abu Garcia");

            _allRods = allRodsServiceResult.Success
                ? allRodsServiceResult.Payload
                : new SpecificRod[0];

            // Combos are requested only for the ids of the rods just fetched.
            var allCombosServiceResult = _comboDataService.GetCombosForRods(_allRods.Select(r => r.GearItem.Id));

            // Combos are kept when their category name contains the word, ignoring case, and are
            // ordered by rod length, shortest first. A category naming neither word is dropped,
            // and one naming both lands in both lists.
            _allCombos = allCombosServiceResult.Success
                ? allCombosServiceResult.Payload
                : new List<Combo>();

            // Combos
            _spinningCombos = _allCombos
                .Where(c => c.GearFamily.GearCategory.Name.Contains("Spinning",
                    StringComparison.InvariantCultureIgnoreCase))
                .OrderBy(c => c.Rod.LengthInches)
                .Select(GetItemViewModel)
                .ToList();

            _castingCombos = _allCombos
                .Where(c => c.GearFamily.GearCategory.Name.Contains("Casting",
                    StringComparison.InvariantCultureIgnoreCase))
                .OrderBy(c => c.Rod.LengthInches)
                .Select(GetItemViewModel)
                .ToList();

            // Lazy queries over the finished combo item lists, re-run for each rod tested below.
            // They yield the rod id behind each combo item.
            var spinningComboRodIds = _spinningCombos.Select(c => c.Rod.GearItem.Id);
            var castingComboRodIds = _castingCombos.Select(c => c.Rod.GearItem.Id);

            // Rods
            _spinningRods = _allRods
                .Where(r => r.GearCategory.Name.Contains("Spinning",
                    StringComparison.InvariantCultureIgnoreCase) && !spinningComboRodIds.Contains(r.GearItem.Id))
                .OrderBy(r => r.LengthInches)
                .Select(GetItemViewModel)
                .ToList();

            // Standalone rods skip any rod already offered in a combo of the same type, so within
            // one type a rod appears under Combos or under Rods, not both.
            _castingRods = _allRods
                .Where(r => r.GearCategory.Name.Contains("Casting",
                    StringComparison.InvariantCultureIgnoreCase) && !castingComboRodIds.Contains(r.GearItem.Id))
                .OrderBy(r => r.LengthInches)
                .Select(GetItemViewModel)
                .ToList();
        }

        /// <summary>
        /// Accepts a rod, or a combo labelled by its rod. For an integer LengthInches of 90 the
        /// label starts 7'6", followed by a dash and the power's description. A null ModelNumber
        /// becomes an empty string. Any other gear type, or a combo whose rod is null, throws.
        /// </summary>
        private VirtualGearItemViewModel GetItemViewModel(GearBase gear)
        {
            SpecificRod rod = gear switch
            {
                PelraRio.Domain.Gear.SpecificRod r => r,
                Combo c => c.Rod,
                _ => throw new ArgumentException($"Invalid gear type {gear.GetType()}", nameof(gear))
            };

            if (rod == null)
                throw new ArgumentNullException();

            var description = rod.Power.GetDescription();

            return new VirtualGearItemViewModel(gear, $"{rod.LengthInches / 12}'{rod.LengthInches % 12}\" — {description}", rod.ModelNumber ?? "");
        }

        /// <summary>
        /// Saves the selected gear and only then advances. With no selection, after a failed save,
        /// or for an unknown gear type, it returns without navigating.
        /// </summary>
        protected override Task NavigateToNextPage()
        {
            // Fetch the selected model out
            var selectedModel = RodModelsForSelectedType.FirstOrDefault(i => i.IsSelected);

            if (selectedModel == null)
                return Task.CompletedTask;

            // Null only when LoadAllVirtualRodItems has not run.
            if (_allRods == null)
                return Task.CompletedTask;

            if (selectedModel.Gear is SpecificRod selectedRod)
            {
                var userRod = new UserRod(selectedRod);

                // When an earlier onboarding step stored a device under "Device", its MAC address
                // links the saved rod to that device.
                if (BrandOnboardingData.Data.ContainsKey("Device"))
                {
                    var device = (IDevice) BrandOnboardingData.Data["Device"];
                    userRod.DeviceId = device.MacAddress;
                }

                var userRodServiceResult = _userRodDataService.SaveUserRod(userRod);

                if (userRodServiceResult.Failure)
                {
                    InvokeShowMessage("Try Again", "Unexpected error saving your virtual rod");
                    return Task.CompletedTask;
                }

                // The rig refers to the saved rod, so the id returned by the save is copied back
                // before the rig is built.
                userRod.Id = userRodServiceResult.Payload;

                var userRig = new UserRig()
                {
                    UserRod = userRod,
                    Name = userRod.Rod.Name
                };

                var userRigServiceResult = _userRigDataService.SaveUserRig(userRig);

                if (userRigServiceResult.Failure)
                {
                    InvokeShowMessage("Try Again", "Unexpected error saving your virtual rod");
                    return Task.CompletedTask;
                }
            }
            else if (selectedModel.Gear is Combo selectedCombo)
            {
                // A combo becomes a rod plus an optional reel and line. They are saved in that
                // order and then grouped in a rig named after the combo's gear family.
                var rod = selectedCombo.Rod;
                var userRod = new UserRod(rod);

                if (BrandOnboardingData.Data.ContainsKey("Device"))
                {
                    var device = (IDevice) BrandOnboardingData.Data["Device"];
                    userRod.DeviceId = device.MacAddress;
                }

                UserReel userReel = null;
                var specificReel = selectedCombo.Reel;
                if (specificReel != null)
                {
                    userReel = new UserReel(specificReel);
                }

                UserLine userLine = null;
                var specificLine = selectedCombo.Line;
                if (specificLine != null)
                {
                    userLine = new UserLine(specificLine);
                }

                var userRodServiceResult = _userRodDataService.SaveUserRod(userRod);

                if (userRodServiceResult.Failure)
                {
                    InvokeShowMessage("Try Again", "Unexpected error saving your virtual rod");
                    return Task.CompletedTask;
                }

                userRod.Id = userRodServiceResult.Payload;

                // Save the reel after the rod so if it fails we can clean that up.
                if (userReel != null)
                {
                    var userReelServiceResult = _userReelDataService.SaveUserReel(userReel);

                    if (userReelServiceResult.Failure)
                    {
                        InvokeShowMessage("Try Again",
                            "Unexpected error saving your virtual rod");

                        // Deletes the rod saved above before giving up.
                        _userRodDataService.DeleteUserGear(userRod.Id.Value);
                        return Task.CompletedTask;
                    }

                    userReel.Id = userReelServiceResult.Payload;
                }

                if (userLine != null)
                {
                    var userLineServiceResult =
                        _userLineDataService.SaveUserLine(userLine);

                    if (userLineServiceResult.Failure)
                    {
                        InvokeShowMessage("Try Again",
                            "Unexpected error saving your virtual rod");

                        // Deletes what was saved so far: the rod, then the reel if one was
                        // created.
                        _userRodDataService.DeleteUserGear(userRod.Id.Value);
                        if (userReel != null)
                        {
                            _userReelDataService.DeleteUserGear(userReel.Id.Value);
                        }

                        return Task.CompletedTask;
                    }

                    userLine.Id = userLineServiceResult.Payload;
                }

                var userRig = new UserRig()
                {
                    Name = selectedCombo.GearFamily.Name,
                    UserLine = userLine,
                    UserReel = userReel,
                    UserRod = userRod
                };

                var userRigServiceResult = _userRigDataService.SaveUserRig(userRig);

                if (userRigServiceResult.Failure)
                {
                    InvokeShowMessage("Try Again", "Unexpected error saving your virtual rod");

                    // A rig failure deletes the rod and whichever of reel and line were created.
                    _userRodDataService.DeleteUserGear(userRod.Id.Value);
                    if (userReel != null)
                    {
                        _userReelDataService.DeleteUserGear(userReel.Id.Value);
                    }

                    if (userLine != null)
                    {
                        _userLineDataService.DeleteUserGear(userLine.Id.Value);
                    }

                    return Task.CompletedTask;
                }
            }
            else
            {
                return Task.CompletedTask;
            }

            // Reached only after every save in the chosen branch succeeded.
            return base.NavigateToNextPage();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Only when the view is finishing is a still-pending task cancelled, so an awaiting
            // caller resumes.
            if (viewFinishing)
            {
                // Clean up the close completion source
                if (CloseCompletionSource != null)
                {
                    if (!CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
                    {
                        CloseCompletionSource.TrySetCanceled();
                    }
                }
            }

            base.ViewDestroy(viewFinishing);
        }
    }
}
