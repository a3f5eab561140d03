// Stand-in for Google Play services tasks (Android.Gms.Tasks): a task that ends in a result or a failure and tells
// the listeners added to it (also those added after it ended); it can be awaited.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Runtime;

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener : IJavaObject
    {
        void OnSuccess(Java.Lang.Object result);
    }

    public interface IOnFailureListener : IJavaObject
    {
        void OnFailure(Java.Lang.Exception e);
    }

    public interface IOnCanceledListener : IJavaObject
    {
        void OnCanceled();
    }

    public class Task : Java.Lang.Object
    {
        private readonly List<IOnSuccessListener> _success = new List<IOnSuccessListener>();
        private readonly List<IOnFailureListener> _failure = new List<IOnFailureListener>();
        private readonly TaskCompletionSource<Java.Lang.Object> _completion = new TaskCompletionSource<Java.Lang.Object>();

        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            if (_completion.Task.Status == TaskStatus.RanToCompletion)
                listener.OnSuccess(_completion.Task.Result);
            else if (!_completion.Task.IsCompleted)
                _success.Add(listener);
            return this;
        }

        public Task AddOnFailureListener(IOnFailureListener listener)
        {
            if (_completion.Task.IsFaulted)
                listener.OnFailure((Java.Lang.Exception)_completion.Task.Exception.InnerException);
            else if (!_completion.Task.IsCompleted)
                _failure.Add(listener);
            return this;
        }

        public TaskAwaiter<Java.Lang.Object> GetAwaiter() => _completion.Task.GetAwaiter();

        /// <summary>Ends the task with a result (for the library that made it).</summary>
        public void SetResult(Java.Lang.Object result)
        {
            _completion.TrySetResult(result);
            foreach (var listener in _success)
                listener.OnSuccess(result);
        }

        /// <summary>Ends the task with a failure (for the library that made it).</summary>
        public void SetException(Java.Lang.Exception exception)
        {
            _completion.TrySetException(exception);
            foreach (var listener in _failure)
                listener.OnFailure(exception);
        }
    }
}
