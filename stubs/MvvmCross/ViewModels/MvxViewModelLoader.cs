// Stand-in for MvvmCross (view models): builds a view model through the IoC container and runs its lifecycle
// (saved state, Prepare, Prepare(parameter), then Initialize as an MvxNotifyTask).
using System;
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
            RunLifecycle(viewModel, savedState, null);
            return viewModel;
        }

        public IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param, IMvxBundle savedState = null, IMvxNavigateEventArgs navigationArgs = null)
        {
            var viewModel = Create(request);
            if (!(viewModel is IMvxViewModel<TParameter> withParameter))
                throw new MvxException($"{viewModel.GetType().FullName} does not take a parameter of type {typeof(TParameter).FullName}");
            RunLifecycle(viewModel, savedState, () => withParameter.Prepare(param));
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

        private static void RunLifecycle(IMvxViewModel viewModel, IMvxBundle savedState, Action prepareWithParameter)
        {
            if (savedState != null) viewModel.ReloadState(savedState);
            viewModel.Prepare();
            prepareWithParameter?.Invoke();
            viewModel.InitializeTask = MvxNotifyTask.Create(() => viewModel.Initialize());
        }
    }
}
