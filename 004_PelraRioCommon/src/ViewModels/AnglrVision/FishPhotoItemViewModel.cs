/*
 * Carries one detected photo: its location, its creation time and a function that opens its image
 * stream. The stream is opened only when the function is called, as ProcessingCompleteCommand
 * does.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Plugin.Location;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.AnglrVision
{
    public class FishPhotoItemViewModel
    {
        public MvxCoordinates ImageLocation { get; private set; }
        public DateTime CreationDate { get; private set; }

        /// <summary>
        /// Each call may open a new stream; the caller owns it and disposes it.
        /// </summary>
        public Func<CancellationToken, Task<Stream>> StreamFunc { get; private set; }

        public FishPhotoItemViewModel(
            Func<CancellationToken, Task<Stream>> streamFunc, 
            MvxCoordinates imageLocation, 
            DateTime creationDate)
        {
            StreamFunc = streamFunc;
            ImageLocation = imageLocation;
            CreationDate = creationDate;
        }
    }
}
