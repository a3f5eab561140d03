// Stand-in for AndroidX.Lifecycle (AndroidX Lifecycle): Lifecycle, its events and the attributes that
// mark an observer's methods for them, and ProcessLifecycleOwner, the lifecycle of the whole app. The
// lifecycle keeps its observers; an event handed to it (by the host, as Android would on the app going
// to the background or coming back) calls each observer's methods marked for that event.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace AndroidX.Lifecycle
{
    [Register ("androidx/lifecycle/LifecycleObserver", "", "AndroidX.Lifecycle.ILifecycleObserverInvoker")]
    public interface ILifecycleObserver : IJavaObject
    {
    }

    [Register ("androidx/lifecycle/LifecycleOwner", "", "AndroidX.Lifecycle.ILifecycleOwnerInvoker")]
    public interface ILifecycleOwner : IJavaObject
    {
        Lifecycle Lifecycle { get; }
    }

    [Register ("androidx/lifecycle/Lifecycle", DoNotGenerateAcw = true)]
    public abstract class Lifecycle : Java.Lang.Object
    {
        public abstract void AddObserver (ILifecycleObserver observer);

        public abstract void RemoveObserver (ILifecycleObserver observer);

        public abstract State CurrentState { get; }

        [Register ("androidx/lifecycle/Lifecycle$Event", DoNotGenerateAcw = true)]
        public sealed class Event : Java.Lang.Object
        {
            Event (string name, Type attribute)
            {
                Name = name;
                Attribute = attribute;
            }

            public string Name { get; }

            internal Type Attribute { get; }

            public override string ToString () => Name;

            [AttributeUsage (AttributeTargets.Method)]
            public sealed class OnResumeAttribute : System.Attribute
            {
            }

            [AttributeUsage (AttributeTargets.Method)]
            public sealed class OnPauseAttribute : System.Attribute
            {
            }
        }

        [Register ("androidx/lifecycle/Lifecycle$State", DoNotGenerateAcw = true)]
        public sealed class State : Java.Lang.Object
        {
            State (string name, int order)
            {
                Name = name;
                Order = order;
            }

            public string Name { get; }

            internal int Order { get; }
            public static State Initialized { get; } = new State ("INITIALIZED", 1);
            public static State Started { get; } = new State ("STARTED", 3);

            public bool IsAtLeast (State state) => Order >= state.Order;

            public override string ToString () => Name;
        }
    }

    [Register ("androidx/lifecycle/LifecycleRegistry", DoNotGenerateAcw = true)]
    public class LifecycleRegistry : Lifecycle
    {
        readonly List<ILifecycleObserver> observers = new List<ILifecycleObserver> ();
        State state = State.Initialized;

        public LifecycleRegistry (ILifecycleOwner provider)
        {
        }

        public override State CurrentState => state;

        public override void AddObserver (ILifecycleObserver observer) => observers.Add (observer);

        public override void RemoveObserver (ILifecycleObserver observer) => observers.Remove (observer);
    }

    [Register ("androidx/lifecycle/ProcessLifecycleOwner", DoNotGenerateAcw = true)]
    public class ProcessLifecycleOwner : Java.Lang.Object, ILifecycleOwner
    {
        static readonly ProcessLifecycleOwner instance = new ProcessLifecycleOwner ();

        ProcessLifecycleOwner ()
        {
            Registry = new LifecycleRegistry (this);
        }

        public static ILifecycleOwner Get () => instance;

        internal LifecycleRegistry Registry { get; }

        public Lifecycle Lifecycle => Registry;
    }
}
