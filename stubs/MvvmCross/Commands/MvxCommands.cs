// Stand-in for MvvmCross (commands): synchronous and asynchronous commands, plain and with a parameter, with
// CanExecute, RaiseCanExecuteChanged, IsRunning and the allowConcurrentExecutions switch.
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();
        void Execute();
        bool CanExecute();
    }

    public interface IMvxCommand<T> : IMvxCommand
    {
        void Execute(T parameter);
        bool CanExecute(T parameter);
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
        bool IsRunning { get; }
    }

    public interface IMvxAsyncCommand<T> : IMvxCommand<T>
    {
        Task ExecuteAsync(T parameter);
        bool IsRunning { get; }
    }

    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// The event is raised at once on the calling thread to every handler, each held strongly.
        /// MvvmCross raises it through its command helper, which by default holds handlers weakly
        /// and can move the call to the UI thread.
        /// </summary>
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        protected static T Cast<T>(object parameter) => parameter is T typed ? typed : default;
    }

    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute() => _canExecute == null || _canExecute();
        public bool CanExecute(object parameter) => CanExecute();

        public void Execute()
        {
            if (CanExecute()) _execute();
        }

        public void Execute(object parameter) => Execute();
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand<T>
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(T parameter) => _canExecute == null || _canExecute(parameter);
        public bool CanExecute(object parameter) => CanExecute(Cast<T>(parameter));
        public bool CanExecute() => CanExecute(default(T));

        public void Execute(T parameter)
        {
            if (CanExecute(parameter)) _execute(parameter);
        }

        public void Execute(object parameter) => Execute(Cast<T>(parameter));
        public void Execute() => Execute(default(T));
    }

    /// <summary>
    /// Runs an asynchronous action. Unless concurrent executions are allowed, the command cannot execute while a
    /// run is in progress and a second request is ignored.
    /// </summary>
    public abstract class MvxAsyncCommandBase : MvxCommandBase
    {
        private readonly bool _allowConcurrentExecutions;
        private int _running;

        protected MvxAsyncCommandBase(bool allowConcurrentExecutions) => _allowConcurrentExecutions = allowConcurrentExecutions;

        public bool IsRunning => Volatile.Read(ref _running) > 0;

        protected bool CanRun => _allowConcurrentExecutions || !IsRunning;

        protected async Task Run(Func<Task> action)
        {
            if (!_allowConcurrentExecutions && Interlocked.CompareExchange(ref _running, 1, 0) != 0)
                return;
            if (_allowConcurrentExecutions) Interlocked.Increment(ref _running);
            if (!_allowConcurrentExecutions) RaiseCanExecuteChanged();
            try
            {
                await action().ConfigureAwait(false);
            }
            finally
            {
                Interlocked.Decrement(ref _running);
                if (!_allowConcurrentExecutions) RaiseCanExecuteChanged();
            }
        }
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxAsyncCommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        /// <summary>
        /// The action always gets CancellationToken.None here, and this stub has no Cancel.
        /// MvvmCross's MvxAsyncCommand passes a token that its Cancel method cancels.
        /// </summary>
        public MvxAsyncCommand(Func<CancellationToken, Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : this(() => execute(CancellationToken.None), canExecute, allowConcurrentExecutions)
        {
        }

        public bool CanExecute() => CanRun && (_canExecute == null || _canExecute());
        public bool CanExecute(object parameter) => CanExecute();

        public Task ExecuteAsync(object parameter = null) => CanExecute() ? Run(_execute) : Task.CompletedTask;

        public void Execute(object parameter) => ExecuteAsync(parameter);
        public void Execute() => ExecuteAsync();
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(T parameter) => CanRun && (_canExecute == null || _canExecute(parameter));
        public bool CanExecute(object parameter) => CanExecute(Cast<T>(parameter));
        public bool CanExecute() => CanExecute(default(T));

        public Task ExecuteAsync(T parameter) => CanExecute(parameter) ? Run(() => _execute(parameter)) : Task.CompletedTask;

        public void Execute(T parameter) => ExecuteAsync(parameter);
        public void Execute(object parameter) => ExecuteAsync(Cast<T>(parameter));
        public void Execute() => ExecuteAsync(default(T));
    }
}
