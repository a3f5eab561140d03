using System;
using System.IO;
using MvvmCross.Plugin.Location;

namespace PelraRio.Common.Models.Domain
{
    /// <summary>
    /// A photo catch with the time and place it was taken.
    /// </summary>
    public class ZaldevanVisionCatch
    {
        /// <summary>
        /// The name of the file
        /// </summary>
        public string PhotoFileName => Path.GetFileName(ImagePath);

        /// <summary>
        /// The date of the catch
        /// </summary>
        public DateTime TimeStamp { get; private set; }

        /// <summary>
        /// The geo location where the catch was made
        /// </summary>
        public MvxCoordinates GeoLocation { get; private set; }

        /// <summary>
        /// The image captured by the catch
        /// </summary>
        public string ImagePath { get; private set; }

        /// <summary>
        /// The file name is derived from the image path on each read.
        /// </summary>
        public ZaldevanVisionCatch(DateTime date, MvxCoordinates geoLocation, string imagePath)
        {
            TimeStamp = date;
            GeoLocation = geoLocation;
            ImagePath = imagePath;
        }
    }
}
