// Stand-in for MvvmCross (Android presentation attributes): how a view is shown — as an activity, as a fragment in
// a container of a host activity (or host fragment), or as a dialog fragment — with the arguments the head uses.
// The presenter fills in ViewType and ViewModelType when it reads the attribute off a view.
using System;
using MvvmCross.Presenters.Attributes;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    /// <summary>What the back stack does around a fragment's transaction.</summary>
    public enum MvxPopBackStack
    {
        Inclusive,
        PopThis,
        LastFragment,
    }

    public abstract class MvxAndroidPresentationAttribute : MvxBasePresentationAttribute
    {
        public Type ViewType { get; set; }

        public Type ViewModelType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxActivityPresentationAttribute : MvxAndroidPresentationAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxFragmentPresentationAttribute : MvxAndroidPresentationAttribute
    {
        /// <summary>The container id that Android gives an activity's own content.</summary>
        public const int DefaultFragmentContentId = 16908290;

        public MvxFragmentPresentationAttribute(
            Type activityHostViewModelType = null,
            int fragmentContentId = DefaultFragmentContentId,
            bool addToBackStack = false,
            int enterAnimation = int.MinValue,
            int exitAnimation = int.MinValue,
            int popEnterAnimation = int.MinValue,
            int popExitAnimation = int.MinValue,
            int transitionStyle = int.MinValue,
            Type fragmentHostViewType = null,
            bool isCacheableFragment = false,
            string tag = null,
            string popBackStackImmediateName = "",
            MvxPopBackStack popBackStackImmediateFlag = MvxPopBackStack.Inclusive,
            bool addFragment = false)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
            AddToBackStack = addToBackStack;
            EnterAnimation = enterAnimation;
            ExitAnimation = exitAnimation;
            PopEnterAnimation = popEnterAnimation;
            PopExitAnimation = popExitAnimation;
            TransitionStyle = transitionStyle;
            FragmentHostViewType = fragmentHostViewType;
            IsCacheableFragment = isCacheableFragment;
            Tag = tag;
            PopBackStackImmediateName = popBackStackImmediateName;
            PopBackStackImmediateFlag = popBackStackImmediateFlag;
            AddFragment = addFragment;
        }

        /// <summary>The view model of the activity that hosts the fragment; null means the current activity.</summary>
        public Type ActivityHostViewModelType { get; set; }

        public int FragmentContentId { get; set; }

        public bool AddToBackStack { get; set; }

        public int EnterAnimation { get; set; }

        public int ExitAnimation { get; set; }

        public int PopEnterAnimation { get; set; }

        public int PopExitAnimation { get; set; }

        public int TransitionStyle { get; set; }

        /// <summary>The fragment view that hosts this one in its child fragment manager; null for the activity's manager.</summary>
        public Type FragmentHostViewType { get; set; }

        public bool IsCacheableFragment { get; set; }

        public string Tag { get; set; }

        /// <summary>When not empty, showing the fragment first pops the back stack down to the entry of this name.</summary>
        public string PopBackStackImmediateName { get; set; }

        /// <summary>With Inclusive, the named entry is popped too.</summary>
        public MvxPopBackStack PopBackStackImmediateFlag { get; set; }

        /// <summary>Kept as the view declares it.</summary>
        public MvxPopBackStack PopBackStack { get; set; }

        /// <summary>Add over the container's fragment instead of replacing it.</summary>
        public bool AddFragment { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxDialogFragmentPresentationAttribute : MvxFragmentPresentationAttribute
    {
        public MvxDialogFragmentPresentationAttribute()
        {
        }
    }
}
