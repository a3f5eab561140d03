// Stand-in for AndroidX.Lifecycle (AndroidX Lifecycle): Lifecycle with its states and the attributes that
// mark an observer's methods for its events, and ProcessLifecycleOwner, the lifecycle of the whole app.
// No activity is ever on a screen here, so the app's lifecycle stays initialized (never started) until
// the device's part (a test) brings the app to the front (MoveToForeground); the observers added are
// kept and hear of that, and of the app leaving the front, through their marked methods.
using System;
using System.Collections.Generic;
using System.Linq;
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
            Event ()
            {
            }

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
            readonly string name;
            readonly int order;

            State (string name, int order)
            {
                this.name = name;
                this.order = order;
            }

            internal static State Initialized { get; } = new State ("INITIALIZED", 1);

            public static State Started { get; } = new State ("STARTED", 3);

            public bool IsAtLeast (State state) => order >= state.order;

            public override string ToString () => name;
        }
    }

    [Register ("androidx/lifecycle/ProcessLifecycleOwner", DoNotGenerateAcw = true)]
    public class ProcessLifecycleOwner : Java.Lang.Object, ILifecycleOwner
    {
        static readonly ProcessLifecycleOwner instance = new ProcessLifecycleOwner ();

        ProcessLifecycleOwner ()
        {
        }

        public static ILifecycleOwner Get () => instance;

        public Lifecycle Lifecycle { get; } = new AppLifecycle ();

        /// <summary>The device's part: the user brings the app to the front (true) or leaves it (false).</summary>
        public void MoveToForeground (bool front) => ((AppLifecycle) Lifecycle).Move (front);

        sealed class AppLifecycle : Lifecycle
        {
            readonly List<ILifecycleObserver> observers = new List<ILifecycleObserver> ();
            State state = State.Initialized;

            public override State CurrentState => state;

            internal void Move (bool front)
            {
                state = front ? State.Started : State.Initialized;
                var mark = front ? typeof (Event.OnResumeAttribute) : typeof (Event.OnPauseAttribute);
                foreach (var observer in observers.ToList ())
                    foreach (var method in observer.GetType ().GetMethods ().Where (m => m.IsDefined (mark, true)))
                        method.Invoke (observer, null);
            }

            public override void AddObserver (ILifecycleObserver observer) => observers.Add (observer);

            public override void RemoveObserver (ILifecycleObserver observer) => observers.Remove (observer);
        }
    }
}
