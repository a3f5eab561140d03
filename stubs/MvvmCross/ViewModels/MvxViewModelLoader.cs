// Stand-in for MvvmCross (view models): builds a view model through the IoC container and runs its lifecycle
// (saved state, public Init methods with the request's parameter values, Prepare, Prepare(parameter), then
// Initialize as an MvxNotifyTask).
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using MvvmCross.Navigation.EventArguments;

namespace MvvmCross.ViewModels
{
    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState = null, IMvxNavigateEventArgs navigationArgs = null);

        IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param, IMvxBundle savedState = null, IMvxNavigateEventArgs navigationArgs = null);
    }

    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        private readonly IMvxIoCProvider _iocProvider;

        public MvxViewModelLoader(IMvxIoCProvider iocProvider) => _iocProvider = iocProvider;

        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState = null, IMvxNavigateEventArgs navigationArgs = null)
        {
            var viewModel = Create(request);
            RunLifecycle(viewModel, savedState, request.ParameterValues, null);
            return viewModel;
        }

        public IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param, IMvxBundle savedState = null, IMvxNavigateEventArgs navigationArgs = null)
        {
            var viewModel = Create(request);
            if (!(viewModel is IMvxViewModel<TParameter> withParameter))
                throw new MvxException($"{viewModel.GetType().FullName} does not take a parameter of type {typeof(TParameter).FullName}");
            RunLifecycle(viewModel, savedState, request.ParameterValues, () => withParameter.Prepare(param));
            return viewModel;
        }

        private IMvxViewModel Create(MvxViewModelRequest request)
        {
            if (request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance != null)
                return instanceRequest.ViewModelInstance;
            try
            {
                return (IMvxViewModel)_iocProvider.IoCConstruct(request.ViewModelType);
            }
            catch (Exception e)
            {
                throw e.MvxWrap($"Failed to construct and initialize ViewModel for type {request.ViewModelType?.FullName}: {e.Message}");
            }
        }

        /// <summary>
        /// ReloadState runs here before the Init methods, while MvvmCross calls Init first.
        /// navigationArgs is never read, so a cancelled navigation still runs the whole lifecycle;
        /// MvvmCross stops the lifecycle once the navigation is cancelled.
        /// </summary>
        private static void RunLifecycle(IMvxViewModel viewModel, IMvxBundle savedState, IDictionary<string, string> parameterValues, Action prepareWithParameter)
        {
            if (savedState != null) viewModel.ReloadState(savedState);
            // An Init method whose parameters all stand among the values (a route's named groups) is called with them.
            foreach (var init in viewModel.GetType().GetMethods().Where(m => m.Name == "Init"))
                if (parameterValues != null && init.GetParameters().All(p => parameterValues.ContainsKey(p.Name)))
                    init.Invoke(viewModel, init.GetParameters().Select(p => Convert.ChangeType(parameterValues[p.Name], p.ParameterType)).ToArray());
            viewModel.Prepare();
            prepareWithParameter?.Invoke();
            viewModel.InitializeTask = MvxNotifyTask.Create(() => viewModel.Initialize());
        }
    }
}
