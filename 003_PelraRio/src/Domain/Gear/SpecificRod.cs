/*
 * A Rod tied to one catalog GearItem, exposing power, action and length parsed from the item's
 * key/value properties. Power and Action call .Value on the parsed int, so a missing or
 * non-numeric property throws InvalidOperationException, whereas LengthInches simply returns null.
 * Each parsed int is cast straight to its enum; for example, a stored "3" becomes value 3.
 */
using JalvoTro.Shared.Enums;
using System;

namespace PelraRio.Domain.Gear
{
    public class SpecificRod : Rod
    {
        public SpecificRod(GearFamily gearFamily, GearItem gearItem) : base(gearFamily)
        {
            GearItem =  gearItem;
        }

        public GearItem GearItem { get; }
        public RodPower Power => (RodPower) GearItem.Properties.PropValAsInt("Rod.Power").Value;
        public RodAction Action => (RodAction) GearItem.Properties.PropValAsInt("Rod.Action").Value;

        public string ModelNumber => GearItem.Upc;

        public int? LengthInches =>
            GearItem.Properties.PropValAsInt("Rod.LengthInches");
    }
}
