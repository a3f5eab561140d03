/*
 * Shows the "click twice to drop a waypoint" step for a virtual rod. The step has no
 * call-to-action button, so it waits for a double click on the device. It listens to the plugin's
 * BullseyeDoubleClick event only while the view is visible, and the first double click moves on to
 * the next onboarding page.
 */
using System;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod
{
    public class VirtualRodDoubleClickViewModel : BaseCommandViewModel
    {
        #region Variables

        private readonly IDevicesPlugin _devicesPlugin;

        #endregion // Variables

        #region Properties

        public override string ProductImageName => "virtual_rod_button";
        public override string CommandText => "Click 2x";
        public override string DetailsText => "To drop a waypoint.";
        public override bool ShowCallToActionButton => false;
        public override System.Drawing.Color CallToActionButtonTextColor => System.Drawing.Color.White;

        public override bool ShowBackgroundImage => false;

        #endregion // Properties

        #region Constructors

        public VirtualRodDoubleClickViewModel(IDevicesPlugin devicesPlugin)
        {
            // A missing plugin fails at construction, not later when the view appears.
            _devicesPlugin = devicesPlugin ?? throw new ArgumentNullException(nameof(IDevicesPlugin));
        }

        #endregion // Constructors

        #region Overrides

        /// <inheritdoc />
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Subscribing here and removing the handler in ViewDisappeared ties the listening
            // window to the time the view is on screen.
            _devicesPlugin.BullseyeDoubleClick += BullseyeDoubleClicked;
        }

        /// <inheritdoc />
        public override void ViewDisappeared()
        {
            // Removing a handler that BullseyeDoubleClicked has already removed is a no-op for C#
            // events.
            _devicesPlugin.BullseyeDoubleClick -= BullseyeDoubleClicked;
            base.ViewDisappeared();
        }

        #endregion // Overrides

        #region Events

        private void BullseyeDoubleClicked(object sender, IDevice e)
        {
            // The handler removes itself first, so a second double click during navigation cannot
            // trigger another navigation.
            _devicesPlugin.BullseyeDoubleClick -= BullseyeDoubleClicked;

            // The returned task is not awaited, so the handler returns before navigation
            // completes.
            NavigateToNextPage();
        }

        #endregion // Events
    }
}
