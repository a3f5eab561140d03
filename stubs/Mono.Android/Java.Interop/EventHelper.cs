// Stand-in for Java.Interop.EventHelper: joins the C# events of a binding to the one listener
// object (the implementor) the binding hands to Java. This is plain bookkeeping and works as
// written: the first handler creates the implementor and sets it as the listener, the last
// handler removed unsets it.
using System;

namespace Java.Interop
{
    public static class EventHelper
    {
        public static void AddEventHandler<TInterface, TImplementor> (ref WeakReference implementor,
                Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
            where TImplementor : global::Java.Lang.Object, TInterface
        {
            if (!(implementor?.Target is TImplementor impl)) {
                impl = creator ();
                implementor = new WeakReference (impl, true);
                setListener (impl);
            }
            add (impl);
        }

        public static void RemoveEventHandler<TInterface, TImplementor> (ref WeakReference implementor,
                Func<TImplementor, bool> empty, Action<TInterface> unsetListener, Action<TImplementor> remove)
            where TImplementor : global::Java.Lang.Object, TInterface
        {
            if (!(implementor?.Target is TImplementor impl))
                return;
            remove (impl);
            if (empty (impl)) {
                unsetListener (impl);
                implementor = null;
            }
        }
    }
}
