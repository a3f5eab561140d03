/*
 * Turns a seven-day streamflow layer item into display strings once, in Prepare: name, flow,
 * deviation, velocity and forecast time. Each of the last four is shown as "--" when its source
 * value is absent. The properties have private setters and raise no change notification, so views
 * should read them after Prepare has run.
 */
using PelraRio.Common.Models.Mapping.EsriLayerItems;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.FishMode
{
    public class SevenDayStreamflowDetailsVieweModel : ViewModelBase, IMvxViewModel<SevenDayStreamflowLayerItem>
    {
        private SevenDayStreamflowLayerItem _streamFlowDetails;

        public void Prepare(SevenDayStreamflowLayerItem streamFlowDetails)
        {
            _streamFlowDetails = streamFlowDetails;
            // Prepare reads straight from its argument, so a null item throws here.
            Name = _streamFlowDetails.Name;

            if (_streamFlowDetails.FlowRate.HasValue)
            {
                // Numbers use current-culture formatting, with no units and no rounding added.
                FlowCfs = _streamFlowDetails.FlowRate.Value.ToString();
            }
            else
            {
                FlowCfs = "--";
            }

            if (_streamFlowDetails.Deviation.HasValue)
            {
                Deviation = _streamFlowDetails.Deviation.Value.ToString();
            }
            else
            {
                Deviation = "--";
            }

            if (_streamFlowDetails.WaterVelocity.HasValue)
            {
                AverageVelocity = _streamFlowDetails.WaterVelocity.Value.ToString();
            }
            else
            {
                AverageVelocity = "--";
            }

            if (_streamFlowDetails.ForecastTime.HasValue)
            {
                // "g" is the current culture's general pattern: short date plus short time.
                ForecastDate = _streamFlowDetails.ForecastTime.Value.ToString("g");
            }
            else
            {
                ForecastDate = "--";
            }
        }

        public string Name { get; private set; }
        public string FlowCfs { get; private set; }
        public string Deviation { get; private set; }
        public string AverageVelocity { get; private set; }
        public string ForecastDate { get; private set; }
    }
}
