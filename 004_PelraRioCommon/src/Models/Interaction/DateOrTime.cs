/*
 * Flags for picking a date, a time, or Both, which sets both bits (value 3).
 */
using System;

namespace PelraRio.Common.Models.Interaction
{
    [Flags]
    public enum DateOrTime
    {
        Date = 1,
        Time = 2,
        Both = Date | Time,
    }
}
