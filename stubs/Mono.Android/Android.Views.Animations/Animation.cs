// Stand-in for Android.Views.Animations (Mono.Android): view animations (translate, scale, alpha, sets)
// and interpolators. Nothing is drawn, so no animation runs: an animation keeps the values it was made
// with and its duration, fill and interpolator, and a set keeps its animations.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.Views.Animations
{
    public enum Dimension
    {
        RelativeToSelf = 1,
    }

    [Register ("android/view/animation/Animation", DoNotGenerateAcw = true)]
    public abstract class Animation : Java.Lang.Object
    {
        protected Animation ()
        {
        }

        public virtual long Duration { get; set; }

        public virtual bool FillAfter { get; set; }

        public virtual IInterpolator Interpolator { get; set; }
    }

    [Register ("android/view/animation/AnimationSet", DoNotGenerateAcw = true)]
    public class AnimationSet : Animation
    {
        readonly List<Animation> animations = new List<Animation> ();

        /// <summary>
        /// shareInterpolator is ignored in this stub; in Android, true makes all the set's child
        /// animations use the set's interpolator.
        /// </summary>
        public AnimationSet (bool shareInterpolator)
        {
        }

        public void AddAnimation (Animation a) => animations.Add (a);
    }

    [Register ("android/view/animation/TranslateAnimation", DoNotGenerateAcw = true)]
    public class TranslateAnimation : Animation
    {
        /// <summary>
        /// The from and to values are dropped in this stub, unlike Android, where they set how the
        /// view moves while the animation runs.
        /// </summary>
        public TranslateAnimation (Dimension fromXType, float fromXValue, Dimension toXType, float toXValue,
                                   Dimension fromYType, float fromYValue, Dimension toYType, float toYValue)
        {
        }
    }

    [Register ("android/view/animation/ScaleAnimation", DoNotGenerateAcw = true)]
    public class ScaleAnimation : Animation
    {
        public ScaleAnimation (float fromX, float toX, float fromY, float toY, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue)
        {
        }
    }

    [Register ("android/view/animation/AlphaAnimation", DoNotGenerateAcw = true)]
    public class AlphaAnimation : Animation
    {
        public AlphaAnimation (float fromAlpha, float toAlpha)
        {
        }
    }

    [Register ("android/view/animation/Interpolator", "", "Android.Views.Animations.IInterpolatorInvoker")]
    public interface IInterpolator : ITimeInterpolator
    {
    }

    [Register ("android/animation/TimeInterpolator", "", "Android.Animation.ITimeInterpolatorInvoker")]
    public interface ITimeInterpolator : IJavaObject
    {
        float GetInterpolation (float input);
    }

    [Register ("android/view/animation/AccelerateDecelerateInterpolator", DoNotGenerateAcw = true)]
    public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation (float input) => (float) (Math.Cos ((input + 1) * Math.PI) / 2.0) + 0.5f;
    }

    [Register ("android/view/animation/AnimationUtils", DoNotGenerateAcw = true)]
    public class AnimationUtils : Java.Lang.Object
    {
        /// <summary>The animation resources are not compiled here: the animation loaded is an empty set, which moves nothing.</summary>
        public static Animation LoadAnimation (Context context, int id) => new AnimationSet (true);
    }
}
