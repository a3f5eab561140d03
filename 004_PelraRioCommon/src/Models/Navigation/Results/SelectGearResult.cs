/*
 * Returns the gear chosen in a picker as four optional slots and flattens the slots that have ids
 * into references. Nullable annotations are enabled, so each slot and its Id are declared as
 * possibly null.
 */
#nullable enable
using System.Collections.Generic;
using PelraRio.Domain.UserGear;

namespace PelraRio.Common.Models.Navigation.Results
{
    /// <summary>
    /// This is the result present from a rigCombo picker.
    /// </summary>
    public class SelectGearResult
    {
        
        /// <summary>
        /// Recomputed on every enumeration. It yields in the fixed order rig, lure, bait, fly,
        /// skips any slot that is null or has a null Id, and sets Type to the property's name.
        /// Example: a rig with Id 7 and a lure whose Id is null yield exactly one reference, with
        /// Id 7 and Type "UserRig".
        /// </summary>
        public IEnumerable<UserGearReference> UserGearReferences
        {
            get
            {
                if (UserRig?.Id != null)
                    yield return new UserGearReference { Id = UserRig.Id.Value, Type = nameof(UserRig) };
                if (UserLure?.Id != null)
                    yield return new UserGearReference { Id = UserLure.Id.Value, Type = nameof(UserLure) };
                if (UserBait?.Id != null)
                    yield return new UserGearReference { Id = UserBait.Id.Value, Type = nameof(UserBait) };
                if (UserFly?.Id != null)
                    yield return new UserGearReference { Id = UserFly.Id.Value, Type = nameof(UserFly) };
            }
        }

        /// <summary>
        /// The rig is always present and the base even when combos are added to the result.
        /// </summary>
        public UserRig? UserRig { get; private set; }

        public UserLure? UserLure { get; private set; }

        public UserBait? UserBait { get; private set; }

        public UserFly? UserFly { get; private set; }

        public SelectGearResult(UserRig? userRig, UserLure? userLure, UserBait? userBait, UserFly? userFly)
        {
            UserRig = userRig;
            UserLure = userLure;
            UserBait = userBait;
            UserFly = userFly;
        }
    }
}
