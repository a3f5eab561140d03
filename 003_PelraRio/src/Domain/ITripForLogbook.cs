using System;
using JalvoTro.Shared.Enums;

namespace PelraRio.Domain
{
    /// <summary>
    /// ITrip wrapper for the Trip domain class, passed to TripDetailLogbook.
    /// Used this so I don't pass special instances of Trip with Name and Id set to null when a new trip is created.
    /// </summary>
    public interface ITripForLogbook
    {
        int? Id { get; }
        string Name { get; }
        DateTimeOffset TripStart { get; }
        string PhotoFileName { get; }
        TripMode? TripMode { get; }
    }
}
