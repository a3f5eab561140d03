// Stand-in for MvvmCross (Android binding context): a binding context that also inflates layouts for the view
// (BindingInflate). Plain: the layout comes from the Android host's inflater; a view's MvxBind attribute is read in its
// plainest form ("Target Path; Target Path", no converters), each pair a binding of this context.
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }

        View BindingInflate(int resourceId, ViewGroup viewGroup);

        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        private readonly Context _droidContext;

        public MvxAndroidBindingContext(Context droidContext, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null)
            : base(source)
        {
            _droidContext = droidContext;
            LayoutInflaterHolder = layoutInflaterHolder;
        }

        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }

        public View BindingInflate(int resourceId, ViewGroup viewGroup) => BindingInflate(resourceId, viewGroup, viewGroup != null);

        public virtual View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
            => new BindingInflater(LayoutInflaterHolder?.LayoutInflater?.Context ?? _droidContext, this).Inflate(resourceId, viewGroup, attachToRoot);

        /// <summary>As MvvmCross's inflater: each view it makes gets the bindings its MvxBind attribute declares.</summary>
        private sealed class BindingInflater : LayoutInflater
        {
            private readonly MvxBindingContext _bindingContext;

            public BindingInflater(Context context, MvxBindingContext bindingContext) : base(context) => _bindingContext = bindingContext;

            protected override View OnCreateView(View parent, string name, IAttributeSet attrs)
            {
                var view = base.OnCreateView(parent, name, attrs);
                foreach (var pair in (attrs.GetAttributeValue("http://schemas.android.com/apk/res-auto", "MvxBind") ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = pair.Trim().Split(new[] { ' ' }, 2);
                    _bindingContext.AddBinding(new MvxBindingDescription { Target = view, TargetName = parts[0], SourcePath = parts.Length > 1 ? parts[1].Trim() : string.Empty });
                }
                return view;
            }
        }
    }
}
