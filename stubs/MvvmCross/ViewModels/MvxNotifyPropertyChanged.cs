// Stand-in for MvvmCross (view models): property-change notification base with RaisePropertyChanged and SetProperty.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        public Task RaisePropertyChanged([CallerMemberName] string whichProperty = "")
            => RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));

        public virtual Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            // This stub raises the event at once on the calling thread. MvvmCross by default
            // marshals PropertyChanged to the main thread.
            PropertyChanged?.Invoke(this, changedArgs);
            return Task.CompletedTask;
        }

        /// <summary>Runs the action through the platform's main-thread dispatcher, or at once where none is registered.</summary>
        protected void InvokeOnMainThread(Action action) => InvokeOnMainThreadAsync(() => { action(); return Task.CompletedTask; });

        protected Task InvokeOnMainThreadAsync(Func<Task> action)
            => Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve<MvvmCross.Base.IMvxMainThreadAsyncDispatcher>(out var dispatcher)
                ? dispatcher.ExecuteOnMainThreadAsync(action)
                : action();

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }
}
