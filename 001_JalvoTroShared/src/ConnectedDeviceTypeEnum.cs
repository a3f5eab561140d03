/*
 * Connected device kinds numbered from Tracker at 1 to BullseyePro at 6, each with a Description
 * that holds its display name.
 */
using System.ComponentModel;

namespace JalvoTro.Shared
{
    public enum ConnectedDeviceTypeEnum
    {
        [Description("Tracker")]
        Tracker = 1,
        [Description("Bullseye")]
        Bullseye,
        [Description("Virtual Rod")]
        VirtualRod,
        [Description("Ralvitor")]
        Ralvitor,
        [Description("Ralvitor Bullseye")]
        RalvitorBullseye,
        [Description("Bullseye Pro")]
        BullseyePro
    }
}
