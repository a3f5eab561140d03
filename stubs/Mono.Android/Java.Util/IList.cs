// Stand-in for Java.Util's IList, ICollection, IIterator (Mono.Android): a java.util.List as a bound
// call returns it, walked with its iterator.
using Android.Runtime;

namespace Java.Util
{
    [Register ("java/util/Iterator", "", "Java.Util.IIteratorInvoker")]
    public interface IIterator : IJavaObject
    {
        bool HasNext { get; }

        Java.Lang.Object Next ();
    }

    [Register ("java/util/Collection", "", "Java.Util.ICollectionInvoker")]
    public interface ICollection : IJavaObject
    {
        int Size ();

        IIterator Iterator ();
    }

    [Register ("java/util/List", "", "Java.Util.IListInvoker")]
    public interface IList : ICollection
    {
        Java.Lang.Object Get (int location);
    }
}
