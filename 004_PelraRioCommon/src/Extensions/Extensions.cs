/*
 * Reads metadata attached to enum fields by reflection and exposes it as extension methods:
 * display text, premium and subscription data, images, supported SDKs, Esri layers and the ignore
 * flag. GetProductId splits a MapSubscription into its period bits and its subscription type, then
 * takes the product id from that type's SubscriptionAttribute. GetCustomName builds a waypoint's
 * label from the catch, species, waypoint and gear services, falling back to GetDescription. The
 * rest are small helpers for distinct filtering, sorted insertion into an observable collection,
 * parsing date-time offsets and unwrapping service results.
 */
using JalvoTro.Shared;
using PelraRio.Common.Attributes;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Mapping;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Common.Services.Data;
using PelraRio.Domain;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using MvvmCross;
using Stormlion.ImageCropper;

namespace PelraRio.Common.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// Lazily yields the first element for each key, in source order; later elements whose key
        /// was already seen are dropped, compared with the key type's default equality.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(
            this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var seenKeys = new HashSet<TKey>();

            foreach (var element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }


        /// <summary>
        /// Four waypoint types get spaced names here, and the rest go to the generic overload. That
        /// call names its type argument explicitly so it does not resolve back to this method.
        /// </summary>
        public static string GetDescription(this WaypointType waypointType) => waypointType switch
        {
            WaypointType.AccessPoint => "Access Point",
            WaypointType.HoneyHole => "Honey Hole",
            WaypointType.BoatLaunch => "Boat Launch",
            WaypointType.GearChange => "Gear Change",
            _ => waypointType.GetDescription<WaypointType>(),
        };

        /// <summary>
        /// Returns the invariant ToString text when no attribute supplies a description, and
        /// non-enum values always get that text.
        /// </summary>
        public static string GetDescription<T>(this T e) where T : IConvertible
        {
            string description = e.ToString(CultureInfo.InvariantCulture);
            if (e is Enum en)
            {
                Type type = e.GetType();
                Array values = Enum.GetValues(type);

                // Finds the declared member with the same integer value and returns its
                // EnumDescriptionAttribute text if there is one; the loop stops at the first match
                // either way.
                foreach (object value in values)
                {
                    int val = Convert.ToInt32(value);
                    if (val == e.ToInt32(CultureInfo.InvariantCulture))
                    {
                        var memInfo = type.GetMember(type.GetEnumName(val));
                        var descriptionAttributes = memInfo[0]
                            .GetCustomAttributes(typeof(EnumDescriptionAttribute),
                                false);

                        if (descriptionAttributes.Length > 0)
                        {
                            return ((EnumDescriptionAttribute)descriptionAttributes[0]).Description;
                        }

                        break;
                    }
                }

                // A second lookup by name reads a standard DescriptionAttribute. A combined flags
                // value has no member of that name, so the empty array skips this step.
                var memberInfos = type.GetMember(e.ToString());

                if (memberInfos != null && memberInfos.Length > 0)
                {
                    var descriptionAttributes = memberInfos[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                    if (descriptionAttributes != null && descriptionAttributes.Count() > 0)
                    {
                        return ((DescriptionAttribute)descriptionAttributes.ElementAt(0)).Description;
                    }

                }
            }
            return description;
        }

        /// <summary>
        /// Needs a single named member that carries DisplayAttribute; otherwise First or the
        /// GetName call throws.
        /// </summary>
        public static string ToName(this Enum enumValue) =>
            enumValue.GetType()
                     .GetMember(enumValue.ToString())
                     .First()
                     .GetCustomAttribute<DisplayAttribute>()
                     .GetName();

        /// <summary>
        /// Returns the RequiredSubscriptionAttribute on the value's enum field, or null for a
        /// non-enum value or an untagged field.
        /// </summary>
        public static RequiredSubscriptionAttribute GetPremiumData<T>(this T e) where T : IConvertible
        {
            if (e is Enum)
            {
                Type type = e.GetType();
                // GetEnumName gives null for a value that matches no single member, and GetMember
                // then throws, so only declared members may be passed here; the same holds in the
                // lookups below.
                var memInfo = type.GetMember(type.GetEnumName(e));
                var descriptionAttributes = memInfo[0]
                    .GetCustomAttributes(typeof(RequiredSubscriptionAttribute),
                        false);

                if (descriptionAttributes.Length > 0)
                {
                    return (RequiredSubscriptionAttribute)descriptionAttributes[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetPremiumData, but for ImageAttribute; returns null when the attribute
        /// is absent.
        /// </summary>
        public static ImageAttribute GetImage<T>(this T e) where T : IConvertible
        {
            if (e is Enum)
            {
                Type type = e.GetType();
                var memInfo = type.GetMember(type.GetEnumName(e));
                var descriptionAttributes = memInfo[0]
                    .GetCustomAttributes(typeof(ImageAttribute),
                        false);

                if (descriptionAttributes.Length > 0)
                {
                    return (ImageAttribute)descriptionAttributes[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Same lookup for SubscriptionAttribute, which holds the prices and product ids.
        /// </summary>
        public static SubscriptionAttribute GetSubscriptionData<T>(this T e) where T : IConvertible
        {
            if (e is Enum)
            {
                Type type = e.GetType();
                var memInfo = type.GetMember(type.GetEnumName(e));
                var descriptionAttributes = memInfo[0]
                    .GetCustomAttributes(typeof(SubscriptionAttribute),
                        false);

                if (descriptionAttributes.Length > 0)
                {
                    // If we have no attribute, just return null because we can't create a meaningful sub option out of it
                    return (SubscriptionAttribute)descriptionAttributes[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Same lookup for SupportedSdksAttribute; returns null when the field has none.
        /// </summary>
        public static SupportedSdksAttribute GetSupportedSdksAttribute<T>(this T e) where T : IConvertible
        {
            if (e is Enum)
            {
                Type type = e.GetType();
                var memInfo = type.GetMember(type.GetEnumName(e));
                var descriptionAttributes = memInfo[0]
                    .GetCustomAttributes(typeof(SupportedSdksAttribute),
                        false);

                if (descriptionAttributes.Length > 0)
                {
                    return (SupportedSdksAttribute)descriptionAttributes[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Masks out the period bits and the subscription-type bits separately. The type part alone
        /// must name a member that carries SubscriptionAttribute, and the period decides whether
        /// its annual or monthly id is returned.
        /// </summary>
        public static string GetProductId(this MapSubscription sub)
        {
            var pricingFrequency = sub & MapSubscription.PeriodMask;
            var subscriptionType = sub & MapSubscription.Any;

            if (pricingFrequency == MapSubscription.Yearly)
            {
                var data = subscriptionType.GetSubscriptionData();
                return data?.AnnualSubscriptionProductId;
            }

            if (pricingFrequency == MapSubscription.Monthly)
            {
                var chartSub = subscriptionType.GetSubscriptionData();
                return chartSub?.MonthlySubscriptionProductId;
            }

            // Null when the period is neither exactly Yearly nor exactly Monthly, or when the
            // attribute or the id is missing.
            return null;
        }

        /// <summary>
        /// Returns every EsriMapLayerAttribute on the field ordered by Order, which defaults to the
        /// line each attribute was written on, so layers come back top to bottom. Returns null
        /// rather than an empty array when there are none.
        /// </summary>
        public static EsriMapLayerAttribute[] GetEsriLayerInfo<T>(this T e) where T : IConvertible
        {
            if (e is Enum)
            {
                Type type = e.GetType();
                var memInfo = type.GetMember(type.GetEnumName(e));
                var allAttributesArray = memInfo[0]
                    .GetCustomAttributes(typeof(EsriMapLayerAttribute),
                        false);
                var allAttributes = allAttributesArray.Cast<EsriMapLayerAttribute>().OrderBy(o => o.Order).ToArray();
                if (allAttributes.Length > 0)
                {
                    return allAttributes;
                }
            }

            return null;
        }

        /// <summary>
        /// True only when the field carries EsriIgnoreAttribute; non-enum values give false.
        /// </summary>
        public static bool GetEsriIgnore<T>(this T e) where T : IConvertible
        {
            if (e is Enum)
            {
                Type type = e.GetType();
                var memInfo = type.GetMember(type.GetEnumName(e));
                var allAttributes = memInfo[0]
                    .GetCustomAttributes(typeof(EsriIgnoreAttribute),
                        false);
                if (allAttributes.Length > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Keeps an already sorted collection sorted. It appends when the item is not below the
        /// last element, inserts at 0 when the item is not above the first, and otherwise binary
        /// searches a copied list.
        /// </summary>
        public static void AddSorted<T>(
            this MvxObservableCollection<T> collection, T item) where T : IComparable<T>
        {
            if (collection.Count == 0)
            {
                collection.Add(item);
            }
            else
            {
                // An item equal to the last element goes after it, so equal items at the end keep
                // the order they were added in.
                if (collection[collection.Count - 1].CompareTo(item) <= 0)
                {
                    collection.Add(item);
                }
                else if (collection[0].CompareTo(item) >= 0)
                {
                    collection.Insert(0, item);
                }
                else
                {
                    // BinarySearch needs a List, hence the copy, and a negative result is the
                    // complement of the insertion point. For example, adding 4 to [1, 3, 5]
                    // returns ~2, so 4 is inserted at index 2, giving [1, 3, 4, 5].
                    var itemList = collection.ToList();
                    int index = itemList.BinarySearch(item);
                    if (index < 0)
                    {
                        index = ~index;
                    }
                    collection.Insert(index, item);
                }
            }
        }

        /// <summary>
        /// Builds a DateTimeOffset from raw ticks, read as clock time at the offset parsed from the
        /// string; a string ending in +02:00 makes the ticks count at +02:00. If the string does
        /// not parse, the offset is zero.
        /// </summary>
        public static DateTimeOffset ToDtoWithOffsetFromDto(this long ticks, string dateTimeOffset)
        {
            var offset = DateTimeOffset.TryParse(
                dateTimeOffset,
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out var dateWithSystemOffset)
                ? dateWithSystemOffset.Offset
                : TimeSpan.FromTicks(0);

            return new DateTimeOffset(ticks, offset);
        }

        /// <summary>
        /// Wraps any response: non-2xx codes become failures whose message is the status enum name,
        /// such as NotFound for 404.
        /// </summary>
        public static ApiServiceResult<HttpResponseMessage> ToApiServiceResult(
            this HttpResponseMessage response) =>
            response.IsSuccessStatusCode
                ? ApiServiceResult<HttpResponseMessage>.IsSuccess(response, response.StatusCode)
                : ApiServiceResult<HttpResponseMessage>.IsFailure(
                    response.StatusCode.ToString(), response, response.StatusCode);

        /// <summary>
        /// Yields an empty sequence for null and a one-element sequence otherwise; a value type is
        /// never null, so it always yields one element.
        /// </summary>
        public static IEnumerable<T> SafeYield<T>(this T item)
        {
            if (item == null)
            {
                yield break;
            }

            yield return item;
        }

        /// <summary>
        /// Returns null for a null or unparsable string instead of throwing.
        /// </summary>
        public static DateTimeOffset? ToNullableDto(this string dateTimeOffset) =>
            DateTimeOffset.TryParse(
                dateTimeOffset,
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out var dateWithSystemOffset)
                ? (DateTimeOffset?)dateWithSystemOffset
                : null;

        /// <summary>
        /// Each device maps to the source of the same name; both Bullseye kinds log as Bullseye.
        /// Unmapped device types throw, so a new enum member needs a case here.
        /// </summary>
        public static WaypointSource ToWaypointSource(this ConnectedDeviceTypeEnum deviceType) => deviceType switch
        {
            ConnectedDeviceTypeEnum.Tracker => WaypointSource.Tracker,
            ConnectedDeviceTypeEnum.Bullseye => WaypointSource.Bullseye,
            ConnectedDeviceTypeEnum.BullseyePro => WaypointSource.Bullseye,
            ConnectedDeviceTypeEnum.VirtualRod => WaypointSource.VirtualRod,
            ConnectedDeviceTypeEnum.Ralvitor => WaypointSource.Ralvitor,
            _ => throw new NotImplementedException("No map provided for " + deviceType.ToString() + " to WaypointSource")
        };

        /// <summary>
        /// Uses FirstOrDefault under a class constraint, so a null result means no match; a null
        /// element that matches the predicate also reports false.
        /// </summary>
        public static bool TryGet<T>(
            this IEnumerable<T> enumerable,
            Func<T, bool> predicate,
            out T item)
            where T : class
        {
            item = enumerable.FirstOrDefault(predicate);
            return item != null;
        }

        /// <summary>
        /// The item is default on failure; on success the payload is returned as is, with no null
        /// check.
        /// </summary>
        public static bool TryUnwrap<T>(this ServiceResult<T> serviceResult, out T item)
        {
            item = default;

            if (serviceResult.Failure)
            {
                return false;
            }

            item = serviceResult.Payload;
            return true;
        }

        /// <summary>
        /// Produces a display label for a waypoint and uses the data services only for Catch,
        /// GearChange and Custom. Those three cases need waypoint.Id to have a value, because Value
        /// throws on a null id.
        /// </summary>
        public static string GetCustomName(
            this IWaypointForDrawing waypoint,
            ICatchDataService catchDataService,
            ISpeciesDataService speciesDataService,
            WaypointDataService waypointDataService,
            CurrentGearService currentGearService)
        {
            switch (waypoint.WaypointType)
            {
                case WaypointType.Catch:
                {
                    // The label is the subspecies name of the catch tied to this waypoint, or
                    // Unknown Species when the catch, its subspecies id or the name is missing.
                    string speciesName = string.Empty;
                    var catchResult = catchDataService.GetCatchByWaypointId(waypoint.Id.Value);
                    if (catchResult.Success && catchResult.Payload?.SubSpeciesId != null)
                    {
                        var speciesResult = speciesDataService.GetSubSpecies(catchResult.Payload.SubSpeciesId.Value);
                        if (speciesResult.Success)
                        {
                            speciesName = speciesResult.Payload?.Name;
                        }
                    }

                    return string.IsNullOrWhiteSpace(speciesName) ? "Unknown Species" : speciesName;
                }

                case WaypointType.GearChange:
                {
                    // A found waypoint yields its gear snapshot's tackle text, or Unknown Gear if
                    // that is blank; a failed lookup breaks out to the plain type description.
                    var waypointResult = waypointDataService.GetWaypoint(waypoint.Id.Value);
                    if (waypointResult?.Success == true)
                    {
                        var tackle = currentGearService.GetTackleStringForSnapshot(waypointResult.Payload?.GearSnapshot);
                        return string.IsNullOrWhiteSpace(tackle) ? "Unknown Gear" : tackle;
                    }
                    break;
                }

                case WaypointType.Custom:
                {
                    // Custom waypoints show their notes when these are not blank and otherwise the
                    // type description, which is also used when the lookup fails.
                    var waypointResult = waypointDataService.GetWaypoint(waypoint.Id.Value);
                    if (waypointResult?.Success == true)
                    {
                        return string.IsNullOrWhiteSpace(waypointResult.Payload.Notes) ? GetDescription(waypoint.WaypointType) : waypointResult.Payload.Notes;
                    }
                    break;
                }
            }

            // Every other type, as well as failed gear or custom lookups, gets the WaypointType
            // description, such as Access Point for AccessPoint.
            return GetDescription(waypoint.WaypointType);
        }
    }
}
