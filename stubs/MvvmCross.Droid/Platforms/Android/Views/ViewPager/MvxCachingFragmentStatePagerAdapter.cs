// Stand-in for MvvmCross (Android view pager): a fragment pager adapter whose pages are described by
// MvxViewPagerFragmentInfo (title, tag, fragment type, view model request). A page's fragment is made when asked for,
// kept, and handed its view model.
using System;
using System.Collections.Generic;
using Android.Content;
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views.ViewPager
{
    public class MvxViewPagerFragmentInfo
    {
        public MvxViewPagerFragmentInfo(string title, string tag, Type fragmentType, MvxViewModelRequest request)
        {
            Title = title;
            Tag = tag;
            FragmentType = fragmentType;
            Request = request;
        }

        public string Title { get; set; }

        public string Tag { get; set; }

        public Type FragmentType { get; set; }

        public MvxViewModelRequest Request { get; set; }
    }

    public class MvxCachingFragmentStatePagerAdapter : FragmentStatePagerAdapter
    {
        private readonly Dictionary<int, Fragment> _fragments = new Dictionary<int, Fragment>();

        public MvxCachingFragmentStatePagerAdapter(Context context, FragmentManager fragmentManager, List<MvxViewPagerFragmentInfo> fragmentsInfo)
            : base(fragmentManager)
        {
            Context = context;
            FragmentsInfo = fragmentsInfo;
        }

        protected Context Context { get; }

        public List<MvxViewPagerFragmentInfo> FragmentsInfo { get; }

        public override int Count => FragmentsInfo?.Count ?? 0;

        /// <summary>The page's fragment, made once; its view model is the request's instance, else loaded.</summary>
        public override Fragment GetItem(int position)
        {
            if (_fragments.TryGetValue(position, out var fragment))
                return fragment;
            var info = FragmentsInfo[position];
            fragment = (Fragment)Activator.CreateInstance(info.FragmentType, true);
            if (fragment is IMvxAndroidView view)
                view.ViewModel = (info.Request as MvxViewModelInstanceRequest)?.ViewModelInstance
                                 ?? Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(info.Request, null);
            return _fragments[position] = fragment;
        }
    }
}
