/*
 * Gear categories numbered from Bait at 1 to SubscriptionBox at 15. Each Description is the
 * display text and matches the member name, except "Connected Tech" and "Subscription Box", which
 * add a space.
 */
using System.ComponentModel;

namespace JalvoTro.Shared.Enums
{
    public enum GearType
    {
        [Description("Bait")]
        Bait = 1,
        [Description("Fly")]
        Fly,
        [Description("Line")]
        Line,
        [Description("Lure")]
        Lure,
        [Description("Reel")]
        Reel,
        [Description("Rig")]
        Rig,
        [Description("Rod")]
        Rod,
        [Description("Vessel")]
        Vessel,
        [Description("PFD")]
        PFD,
        [Description("MFD")]
        MFD,
        [Description("Paddle")]
        Paddle,
        [Description("Hat")]
        Hat,
        [Description("Cooler")]
        Cooler,
        [Description("Connected Tech")]
        ConnectedTech,
        [Description("Subscription Box")]
        SubscriptionBox
    }
}
