/*
 * Tags an enum field with the subscriptions it needs, and GetPremiumData reads the tag back.
 */
using PelraRio.Common.Models.Enums;
using System;

namespace PelraRio.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class RequiredSubscriptionAttribute : Attribute
    {
        public MapSubscription RequiredSubscriptions { get; private set; } = MapSubscription.None;
        /// <summary>
        /// True for any value other than None, including combined flags.
        /// </summary>
        public bool IsPremium => RequiredSubscriptions != MapSubscription.None;
        public RequiredSubscriptionAttribute(MapSubscription requiredSubscriptions)
        {
            RequiredSubscriptions = requiredSubscriptions;
        }
    }
}
