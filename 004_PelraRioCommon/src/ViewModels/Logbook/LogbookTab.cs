/*
 * The logbook's two tabs, Water and Trips. Water is the default value.
 */
namespace PelraRio.Common.ViewModels.Logbook
{
    public enum LogbookTab
    {
        Water,
        Trips
    }
}
