/*
 * Supplies the fallback for deep-link facades: it ignores the URL and parameters and returns a
 * logbook view model request with an instance already loaded. Derived facades return this request
 * when they cannot resolve their own target.
 */
using PelraRio.Common.ViewModels.Logbook;
using MvvmCross.Navigation;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PelraRio.Common.Navigation.Facades
{
    public class BaseNavigationFacade : IMvxNavigationFacade
    {
        protected readonly IMvxViewModelLoader ViewModelLoader;

        public BaseNavigationFacade(IMvxViewModelLoader viewModelLoader) => ViewModelLoader = viewModelLoader;

        public virtual Task<MvxViewModelRequest> BuildViewModelRequest(string url, IDictionary<string, string> currentParameters)
        {
            var request = new MvxViewModelInstanceRequest(typeof(LogbookViewModel));
            // The instance is loaded here, so the navigation service receives a ready instance and
            // does not construct one itself.
            request.ViewModelInstance = ViewModelLoader.LoadViewModel(request, null);
            return Task.FromResult(request as MvxViewModelRequest);
        }

        protected class NavigationFacadeException : Exception
        {
            public NavigationFacadeException(string message, Exception innerException)
                : base(message, innerException)
            {

            }
        }
    }
}
