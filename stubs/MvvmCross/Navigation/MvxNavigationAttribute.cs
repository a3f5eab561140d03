// Stand-in for MvvmCross (navigation): the assembly attribute that declares a deep-link route, a URL pattern (a
// regular expression whose named groups are the route's parameters) and the view model or navigation facade it opens.
using System;

namespace MvvmCross.Navigation
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class MvxNavigationAttribute : Attribute
    {
        public MvxNavigationAttribute(Type viewModelOrFacade, string uriRegex)
        {
            ViewModelOrFacade = viewModelOrFacade;
            UriRegex = uriRegex;
        }

        public Type ViewModelOrFacade { get; }

        public string UriRegex { get; }
    }
}
