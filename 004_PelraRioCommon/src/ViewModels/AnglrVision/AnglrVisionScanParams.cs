/*
 * Carries the date from which the photo scan should start.
 */
using System;

namespace PelraRio.Common.ViewModels.AnglrVision
{
    public class AnglrVisionScanParams
    {
        public DateTimeOffset ScanSinceDate { get; set; }
    }
}
