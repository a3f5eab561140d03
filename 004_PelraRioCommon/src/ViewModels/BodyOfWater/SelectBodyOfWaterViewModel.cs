/*
 * Lets the user pick a body of water and returns the choice as a BodyOfWaterSelection through the
 * navigation service's Close. Prepare stores the parameters, and ViewAppearing uses them to decide
 * what happens. A logbook entry whose water has a name but no Id goes straight to a text prompt.
 * In every other case the list is reloaded by LoadWaterData. LoadWaterData reads logged waters in
 * logbook mode, or nearby waters from the API plus custom waters otherwise. Listed items report
 * selection changes to OnItemSelected, which closes the page as soon as one is selected. Any load
 * failure yields a single "No water found." placeholder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data;
using JalvoTro.Web.Api.Models.BodiesOfWater;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.BodyOfWater
{
    public class SelectBodyOfWaterViewModel : ViewModelBase,
        IMvxViewModel<BodyOfWaterSelectorParams, BodyOfWaterSelection>
    {
        public string Title => "Choose Body of Water";
        private const string NoData = "No water found.";
        public const string Unknown = "No Body of Water.";

        /// <summary>
        /// Resolved from the IoC container when the instance is constructed.
        /// </summary>
        private readonly TripDataService _tripDataService = Mvx.IoCProvider.Resolve<TripDataService>();
        private readonly ILocationService _locationService = Mvx.IoCProvider.Resolve<ILocationService>();
        private readonly ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();

        MvxCommand _doneCommand;
        private BodyOfWaterSelectorParams _bodyOfWaterSelectorParams;
        private bool _canAddOtherWater = true;

        public bool CanAddOtherWater
        {
            get { return _canAddOtherWater; }
            set
            { SetProperty(ref _canAddOtherWater, value); }
        }

        public ICommand DoneCommand
        {
            get
            {
                return _doneCommand ?? (_doneCommand = new MvxCommand(async () =>
                {
                    await Done();
                }));
            }
        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// Static, so every instance and every failed load return this same placeholder item.
        /// </summary>
        private static readonly BodyOfWaterItemModel _noData = new BodyOfWaterItemModel(NoData);

        public MvxObservableCollection<BodyOfWaterItemModel> BodiesOfWater { get; } = new MvxObservableCollection<BodyOfWaterItemModel>();

        private async Task Done()
        {
            // Closes with whatever SelectedBodyOfWater yields, which may be null.
            await NavigationService.Close(this, new BodyOfWaterSelection(SelectedBodyOfWater));
        }

        /// <summary>
        /// Ignores the placeholder, so pressing Done with only the placeholder checked returns a
        /// null selection. SingleOrDefault throws if more than one item is selected.
        /// </summary>
        private BodyOfWaterItemModel SelectedBodyOfWater => BodiesOfWater.SingleOrDefault(bow => bow.IsSelected && bow.Name != NoData);

        public void Prepare(BodyOfWaterSelectorParams bodyOfWaterSelectorParams)
        {
            _bodyOfWaterSelectorParams = bodyOfWaterSelectorParams;
        }

        public ICommand AddBodyOfWaterCommand
        {
            get
            {
                return _addBodyOfWaterCommand ?? (_addBodyOfWaterCommand = new MvxCommand(() =>
                {
                    AddBodyOfWater();
                }));
            }
        }

        MvxCommand _addBodyOfWaterCommand;

        /// <summary>
        /// Raises a text prompt, optionally prefilled with existingName. Saving closes the page
        /// with a new name-only item built from the entered text.
        /// </summary>
        private void AddBodyOfWater(string existingName = null)
        {
            var interaction = new TextInputAction("Body Of Water", "Enter the name of your water.", string.Empty, TextInputType.Text,
                existingName, TextFormat.Normal, "Save")
            {
                Callback = async text =>
                {
                    await NavigationService.Close(this, new BodyOfWaterSelection(new BodyOfWaterItemModel(text)));
                },

                Cancelled = async () =>
                {
                    // Cancelling closes the page only when the original selection is a named entry
                    // without an Id. Otherwise the page stays open on the list.
                    var selected = _bodyOfWaterSelectorParams.SelectedBodyOfWater;
                    if ((selected == null || !selected.Id.HasValue) &&
                        !string.IsNullOrWhiteSpace(_bodyOfWaterSelectorParams.SelectedBodyOfWater?.Name))
                    {
                        await NavigationService.Close(this, new BodyOfWaterSelection(_bodyOfWaterSelectorParams.SelectedBodyOfWater));
                    }
                }
            };

            _textInputInteraction.Raise(interaction);
        }

        /// <summary>
        /// Prepare must have run before this, because the parameters are read without a null check.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            // Immediately add a new body of water
            if (_bodyOfWaterSelectorParams.SelectionMode == BodyOfWaterSelectorParams.SelectionModes.FromLogbook &&
                _bodyOfWaterSelectorParams.SelectedBodyOfWater != null &&
                !_bodyOfWaterSelectorParams.SelectedBodyOfWater.Id.HasValue &&
                !string.IsNullOrWhiteSpace(_bodyOfWaterSelectorParams.SelectedBodyOfWater.Name))
            {
                AddBodyOfWater(_bodyOfWaterSelectorParams.SelectedBodyOfWater.Name);
            }
            else
            {
                // The list is cleared before the await so that stale items are not shown while
                // loading.
                BodiesOfWater.Clear();
                BodiesOfWater.AddRange(await LoadWaterData());
            }
        }

        public override void ViewDisappearing()
        {
            // Cancels a still-pending close completion source so that anything awaiting it does
            // not wait forever once the view goes away.
            if (CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }
            base.ViewDisappearing();
        }

        protected override async Task CloseAsync()
        {
            // Closing through this path, such as back navigation, returns the selection passed in
            // unchanged.
            await NavigationService.Close(this, new BodyOfWaterSelection(_bodyOfWaterSelectorParams.SelectedBodyOfWater));
        }

        public async Task<IEnumerable<BodyOfWaterItemModel>> LoadWaterData()
        {
            // The progress indicator is hidden in the finally block, so it is cleared on every
            // return path, including errors.
            InvokeShowProgress(null);
            try
            {
                if (_bodyOfWaterSelectorParams.SelectionMode == BodyOfWaterSelectorParams.SelectionModes.FromLogbook)
                {
                    var loggedBodiesOfWater = _tripDataService.GetBodiesOfWater();
                    if (loggedBodiesOfWater.Failure)
                        return new List<BodyOfWaterItemModel>() { _noData };

                    var bodiesOfWater = loggedBodiesOfWater.Payload.ToList();

                    // An extra "No Body of Water." entry is appended, so the user can pick none
                    // from the logbook list.
                    bodiesOfWater.Add(new BodyOfWaterItemModel(Unknown));

                    bodiesOfWater.ForEach(bowModel =>
                    {
                        // Matching uses the Id when the original selection has one, and the Name
                        // otherwise. For example, an original with no Id and the name "Lake"
                        // preselects the logged item named "Lake".
                        if (_bodyOfWaterSelectorParams.SelectedBodyOfWater != null && (_bodyOfWaterSelectorParams.SelectedBodyOfWater.Id.HasValue ? _bodyOfWaterSelectorParams.SelectedBodyOfWater.Id == bowModel.Id : _bodyOfWaterSelectorParams.SelectedBodyOfWater.Name == bowModel.Name ))
                        {
                            bowModel.IsSelected = true;
                        }
                        bowModel.SelectionChanged += OnItemSelected;
                        bowModel.CheckboxIsVisible = true;
                    });
                    // In logbook mode the option to add other water is turned off.
                    CanAddOtherWater = false;
                    return bodiesOfWater;
                }
                else
                {
                    if (_bodyOfWaterSelectorParams.SearchLocation == null)
                    {
                        // This exception is caught below, logged, and turned into the placeholder
                        // list.
                        throw new InvalidOperationException("Search location is required for nearest water selection.");
                    }

                    // Nearest water by location and whatever logged
                    var result = await _apiService.GetBodiesOfWaterNearLocation(_bodyOfWaterSelectorParams.SearchLocation);
                    if (result.Failure)
                    {
                        return new List<BodyOfWaterItemModel>() { _noData };
                    }
                    var nearestBodiesOfWater = result.Payload;
                    if (nearestBodiesOfWater.BodiesOfWater.Length == 0)
                    {
                        return new List<BodyOfWaterItemModel>() { _noData };
                    }
                    // Each API result is converted with its Id cast to int. It gets a visible
                    // checkbox and the selection handler, and it is preselected only when its Id
                    // equals the original selection's Id.
                    var nearestBodyOfWater = nearestBodiesOfWater.BodiesOfWater.Select(bow =>
                    {
                        var model = new BodyOfWaterItemModel((int)bow.Id, bow.Name, bow.ImageUrl, bow.Location,
                            bow.LastUpdated)
                        {
                            Distance = bow.Distance,
                            CheckboxIsVisible = true
                        };
                        model.SelectionChanged += OnItemSelected;
                        if (_bodyOfWaterSelectorParams.SelectedBodyOfWater != null && _bodyOfWaterSelectorParams.SelectedBodyOfWater.Id == model.Id)
                        {
                            model.IsSelected = true;
                        }
                        return model;
                    }).ToList();

                    var customResponse = _tripDataService.GetCustomBodiesOfWater();
                    // A failure here throws after the nearby results were built. That discards
                    // them, and the catch below returns only the placeholder.
                    if (customResponse.Failure)
                        throw new Exception(customResponse.FailureMessage);

                    // Custom waters are appended exactly as the service returns them. They are not
                    // given the selection handler, a visible checkbox or preselection here.
                    nearestBodyOfWater.AddRange(customResponse.Payload);
                    return nearestBodyOfWater;
                }
            }
            catch (OperationCanceledException)
            {
                // A cancellation returns the placeholder without logging.
                return new List<BodyOfWaterItemModel>() { _noData };
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "Failed to load water data");
                return new List<BodyOfWaterItemModel>() { _noData };
            }
            finally
            {
                InvokeHideProgress();
            }
        }

        /// <summary>
        /// Selecting an item closes the page with that item. Deselecting an item sets IsSelected to
        /// false on every other item in the list.
        /// </summary>
        private void OnItemSelected(object sender, EventArgs e)
        {
            var bowModel = sender as BodyOfWaterItemModel;
            if (bowModel == null)
                return;

            if (bowModel.IsSelected)
            {
                // NOTE: Must not await here because the completion may invoke dialogs with  message boxes
                //       and Android throws an exception if a pending message box is detected.
                NavigationService.Close(this, new BodyOfWaterSelection(bowModel));
            }
            else
            {
                foreach (var bom in BodiesOfWater)
                {
                    if (bom == bowModel) continue;

                    bom.IsSelected = false;
                }
            }
        }
    }
}
