/*
 * Presents one gage from the map. Prepare copies its name, source, stage, flow and last update
 * into display strings, using "--" for missing values. When the gage has a graph URL, Prepare also
 * starts loading the graph image in the background through an MvxNotifyTask. The image bytes are
 * set on the UI thread, and a failed download or an escaped exception sets NoGraphImageFound.
 * MoreInfoCommand opens the station's web page.
 */
using System;
using System.Threading.Tasks;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Mapping.EsriLayerItems;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.FishMode
{
    public class USGSGageDetailViewModel : ViewModelBase, IMvxViewModel<USGSGageLayerItem>
    {
        private USGSGageLayerItem _gage;
        private byte[] _graphImageData;
        private bool _noGraphImageFound;
		public void Prepare(USGSGageLayerItem gage)
        {
            _gage = gage;
            Name = _gage.Name;
            // Example: an Organization of "X" is shown as "[X]".
            DataSource = "[" + _gage.Organization + "]";
            HeightInFeet = _gage.StageFeet.HasValue ? _gage.StageFeet.Value.ToString() : "--";
            FlowCfs = _gage.FlowCfs.HasValue ? _gage.FlowCfs.Value.ToString() : "--";
			LastUpdatedText = _gage.LastUpdate.HasValue ? _gage.LastUpdate.Value.ToString("g") : "--";
			if (!string.IsNullOrWhiteSpace(_gage.GraphUrl))
            {
                // The handler gets exceptions that escape LoadGraphPhoto. Cancellation is caught
                // inside that method, so a cancelled load leaves NoGraphImageFound false.
                GraphImageNotifyTask = MvxNotifyTask.Create(() => LoadGraphPhoto(), ex =>
                {
                    NoGraphImageFound = true;
                    LoggingService.LogException(ex, $"Error loading USGS graph url {_gage.GraphUrl}");

                });
            }
            else
            {
                NoGraphImageFound = true;
            }

        }

        private async Task LoadGraphPhoto()
        {
            try
            {
                // Cancelling this token ends the load quietly through the empty catch below,
                // without setting any image state.
                var imageDataRequest = await ApiService.GetImageDataForUrl(_gage.GraphUrl, ViewDestroyedCancellationTokenSource.Token);
                if (imageDataRequest.Success)
                {
                    await RunOnUIThread(() => GraphImageData = imageDataRequest.Payload);
                }
                else
                {
                    LoggingService.LogServiceResult(imageDataRequest, $"Error getting image for USGS gage from {_gage.GraphUrl}");
                    NoGraphImageFound = true;
                }
            }
            catch (OperationCanceledException) { }
        }

        public MvxNotifyTask GraphImageNotifyTask { get; private set; }
        public string Name { get; private set; }
        public string DataSource { get; private set; }
        public string LastUpdatedText { get; private set; }
        public string HeightInFeet { get; private set; }
        public string FlowCfs { get; private set; }
        public byte[] GraphImageData { get => _graphImageData; set => SetProperty(ref _graphImageData, value); }
        public bool NoGraphImageFound { get => _noGraphImageFound; set => SetProperty(ref _noGraphImageFound, value); }

        /// <summary>
        /// A new command is created on every read. A missing gage or a blank station URL shows an
        /// error toast instead of opening a page.
        /// </summary>
        public IMvxCommand MoreInfoCommand => new MvxCommand(() =>
        {


            var url = _gage?.StationUrl;

            if (!string.IsNullOrWhiteSpace(url))
            {
                InvokeWebUrl(url);
            }
            else
            {
                InvokeToast("Error opening station data", null, "FontAwesome5BrandsRegular", "#f7b73a");
            }
        });
    }
}
