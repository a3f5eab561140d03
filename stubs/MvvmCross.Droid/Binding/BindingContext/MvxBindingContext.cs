// Stand-in for MvvmCross (binding context): the data context a view binds to, the bindings made on it and the
// bindings waiting for a data context (DelayBind). Plain: Android is not here to render to, so a binding is kept
// as a description of what is bound, and the target is handed the source's value when the binding is made with a data
// context, when the data context is set, and when the data context tells of a change of the property its path starts
// with (the data context is followed without being kept alive by it; a binding that fails is written to the trace).
// A binding that names an event of the target (a click, a video's end) runs the command at its source path when the event comes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Converters;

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
        private Follower _follower;

        public MvxBindingContext()
        {
        }

        public MvxBindingContext(object dataContext) => Follow(_dataContext = dataContext);

        public event EventHandler DataContextChanged;

        /// <summary>Setting a data context runs the bindings DelayBind queued.</summary>
        public object DataContext
        {
            get => _dataContext;
            set
            {
                Follow(_dataContext = value);
                if (value != null)
                    foreach (var binding in Snapshot())
                        Hand(binding, value);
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

        public void AddBinding(MvxBindingDescription binding)
        {
            lock (_bindings)
                _bindings.Add(binding);
            Listen(binding);
            if (_dataContext != null)
                Hand(binding, _dataContext);
        }

        /// <summary>The target's event that the binding names runs the command at the source path, while the binding is kept.</summary>
        private void Listen(MvxBindingDescription binding)
        {
            var raised = binding.Target == null || string.IsNullOrEmpty(binding.TargetName) || PropertyOf(binding.Target, binding.TargetName) != null
                ? null : binding.Target.GetType().GetEvent(binding.TargetName);
            if (raised == null)
                return;
            EventHandler run = (sender, e) =>
            {
                if (Snapshot().Contains(binding) && ValueAt(_dataContext, binding.SourcePath) is ICommand command && command.CanExecute(binding.CommandParameter))
                    command.Execute(binding.CommandParameter);
            };
            try
            {
                raised.AddEventHandler(binding.Target, Delegate.CreateDelegate(raised.EventHandlerType, run.Target, run.Method));
            }
            catch (ArgumentException e)
            {
                System.Diagnostics.Trace.WriteLine($"binding {binding}: {e.Message}");
            }
        }

        /// <summary>
        /// The target's property gets the value at the source path (through the converter given as an object), when the
        /// value fits it; an unnamed target property is a text view's Text (a button's is its click, which is not handed);
        /// a converter given by name and a source-only mode hand nothing.
        /// </summary>
        private static void Hand(MvxBindingDescription binding, object source)
        {
            var targetName = binding.TargetName ?? (binding.Target is global::Android.Widget.TextView && !(binding.Target is global::Android.Widget.Button) ? "Text" : null);
            if (binding.Target == null || string.IsNullOrEmpty(targetName) || binding.SourcePath == null
                || binding.Mode == MvxBindingMode.OneWayToSource || binding.Converter is string)
                return;
            var property = PropertyOf(binding.Target, targetName);
            if (property?.SetMethod == null || !property.SetMethod.IsPublic)
                return;
            var value = ValueAt(source, binding.SourcePath);
            if (binding.Converter is IMvxValueConverter converter)
                value = converter.Convert(value, property.PropertyType, binding.ConverterParameter, CultureInfo.CurrentUICulture);
            if (value == null ? property.PropertyType.IsValueType : !property.PropertyType.IsInstanceOfType(value))
                return;
            property.SetValue(binding.Target, value);
        }

        /// <summary>The value at the path from the source; an empty path (vm => vm) is the source itself.</summary>
        private static object ValueAt(object source, string path)
        {
            foreach (var part in (path ?? string.Empty).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
                source = source == null ? null : PropertyOf(source, part)?.GetValue(source);
            return source;
        }

        private List<MvxBindingDescription> Snapshot()
        {
            lock (_bindings)
                return _bindings.ToList();
        }

        private void Follow(object source)
        {
            _follower?.Stop();
            _follower = source is INotifyPropertyChanged notifying ? new Follower(this, notifying) : null;
        }

        /// <summary>The bindings whose path starts with the changed property (all, for a change of every property) get its value again.</summary>
        private void SourceChanged(object source, string property)
        {
            if (!ReferenceEquals(source, _dataContext))
                return;
            foreach (var binding in Snapshot().Where(b => b.Mode != MvxBindingMode.OneTime && (string.IsNullOrEmpty(property) || b.SourcePath?.Split('.')[0] == property)))
            {
                try
                {
                    Hand(binding, source);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine($"binding {binding}: {e.GetBaseException().Message}");
                }
            }
        }

        /// <summary>Listens to a data context's changes for a binding context, without keeping the binding context alive.</summary>
        private sealed class Follower
        {
            private readonly WeakReference<MvxBindingContext> _context;
            private readonly INotifyPropertyChanged _source;

            public Follower(MvxBindingContext context, INotifyPropertyChanged source)
            {
                _context = new WeakReference<MvxBindingContext>(context);
                _source = source;
                source.PropertyChanged += OnChanged;
            }

            public void Stop() => _source.PropertyChanged -= OnChanged;

            private void OnChanged(object sender, PropertyChangedEventArgs e)
            {
                if (_context.TryGetTarget(out var context))
                    context.SourceChanged(_source, e.PropertyName);
                else
                    Stop();
            }
        }

        private static PropertyInfo PropertyOf(object target, string name)
            => target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);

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
            lock (_bindings)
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
