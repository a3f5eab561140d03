// Stand-in for MvvmCross (binding context): the data context a view binds to, the bindings made on it and the
// bindings waiting for a data context (DelayBind). Plain: Android is not here to render to, so a binding is kept
// as a description of what is bound and nothing is copied between source and target.
using System;
using System.Collections.Generic;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }

        event EventHandler DataContextChanged;

        IReadOnlyList<MvxBindingDescription> Bindings { get; }

        void AddBinding(MvxBindingDescription binding);

        void DelayBind(Action action);

        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource,
    }

    /// <summary>One binding as the view described it: target object and property, source path, conversion, mode.</summary>
    public class MvxBindingDescription
    {
        public object Target { get; set; }

        public string TargetName { get; set; }

        public string SourcePath { get; set; }

        public object Converter { get; set; }

        public object ConverterParameter { get; set; }

        public object CommandParameter { get; set; }

        public MvxBindingMode Mode { get; set; }

        public override string ToString() => $"{Target?.GetType().Name}.{TargetName} <- {SourcePath} ({Mode})";
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<MvxBindingDescription> _bindings = new List<MvxBindingDescription>();
        private readonly List<Action> _delayed = new List<Action>();
        private object _dataContext;

        public MvxBindingContext()
        {
        }

        public MvxBindingContext(object dataContext) => _dataContext = dataContext;

        public event EventHandler DataContextChanged;

        /// <summary>Setting a data context runs the bindings DelayBind queued.</summary>
        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                if (value != null && _delayed.Count > 0)
                {
                    var delayed = _delayed.ToArray();
                    _delayed.Clear();
                    foreach (var action in delayed)
                        action();
                }
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public IReadOnlyList<MvxBindingDescription> Bindings => _bindings.AsReadOnly();

        public void AddBinding(MvxBindingDescription binding) => _bindings.Add(binding);

        /// <summary>Runs now when there is a data context, else when one is set.</summary>
        public void DelayBind(Action action)
        {
            if (_dataContext != null)
                action();
            else
                _delayed.Add(action);
        }

        public void ClearAllBindings()
        {
            _bindings.Clear();
            _delayed.Clear();
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static void CreateBindingContext(this IMvxBindingContextOwner view) => view.BindingContext = new MvxBindingContext();

        public static void DelayBind(this IMvxBindingContextOwner view, Action bindingAction) => view.BindingContext.DelayBind(bindingAction);

        public static void ClearAllBindings(this IMvxBindingContextOwner view) => view.BindingContext?.ClearAllBindings();

        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget target)
            where TTarget : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TTarget, TSource>(target);
    }
}
