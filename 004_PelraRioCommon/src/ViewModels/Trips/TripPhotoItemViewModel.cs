/*
 * Represents one photo in a trip's photo list, tied to a waypoint by its id, its type image and
 * its name. The image comes either from a path or from a stream factory, depending on which public
 * constructor is used. All values are set only by the constructors.
 */
using PelraRio.Common.Style;
using MvvmCross;
using MvvmCross.ViewModels;
using System;
using System.IO;

namespace PelraRio.Common.ViewModels.Trips
{
    public class TripPhotoItemViewModel : MvxViewModel
    {
        /// <summary>
        /// Resolved from the container on every read. It is virtual so a subclass can supply a
        /// different palette.
        /// </summary>
        public virtual IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;
        public string ImagePath { get; private set; }
        public string WaypointTypeImage { get; private set; }
        public Int64 WaypointId { get; private set; }
        public string Name { get; private set; }
        /// <summary>
        /// This factory is stored but never called here. The consumer calls it with a cancellation
        /// token to get the image stream on demand.
        /// </summary>
        public Func<System.Threading.CancellationToken, System.Threading.Tasks.Task<Stream>> ImageStream { get; private set; }

        /// <summary>
        /// Both public constructors chain to this one for the shared waypoint fields.
        /// </summary>
        private TripPhotoItemViewModel(Int64 waypointId, string waypointTypeImage, string name)
        {
            WaypointTypeImage = waypointTypeImage;
            WaypointId = waypointId;
            Name = name;
        }

        /// <summary>
        /// Sets only ImagePath, so ImageStream stays null.
        /// </summary>
        public TripPhotoItemViewModel(Int64 waypointId, string imageName, string waypointTypeImage, string name) : this(waypointId, waypointTypeImage, name)
        {
            ImagePath = imageName;
        }

        /// <summary>
        /// Sets only ImageStream, so ImagePath stays null.
        /// </summary>
        public TripPhotoItemViewModel(Int64 waypointId,  Func<System.Threading.CancellationToken, System.Threading.Tasks.Task<Stream>> imageStream, string waypointTypeImage, string name) : this(waypointId, waypointTypeImage, name)
        {
            ImageStream = imageStream;
        }
    }
}
