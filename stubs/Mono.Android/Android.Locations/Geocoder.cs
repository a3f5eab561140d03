// Stand-in for Android.Locations' Geocoder and Address (Mono.Android): turns coordinates into places.
// Android's geocoding service is not here: no place is found (an empty list, as Android answers when it
// has no match).
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.Locations
{
    [Register ("android/location/Geocoder", DoNotGenerateAcw = true)]
    public sealed class Geocoder : Java.Lang.Object
    {
        public Geocoder (Context context, Java.Util.Locale locale)
        {
        }

        public IList<Address> GetFromLocation (double latitude, double longitude, int maxResults) => new List<Address> ();
    }

    [Register ("android/location/Address", DoNotGenerateAcw = true)]
    public class Address : Java.Lang.Object
    {
        public string Locality { get; set; }

        public string AdminArea { get; set; }
    }
}
