// Stand-in for Android.Animation (Mono.Android): property animators. Nothing is drawn here, so no
// animator runs: Start does not move the target; an animator keeps its duration, repeat settings and
// the property values it was made with.
using System;
using Android.Runtime;

namespace Android.Animation
{
    [Register ("android/animation/Animator", DoNotGenerateAcw = true)]
    public abstract class Animator : Java.Lang.Object
    {
        internal virtual long Duration { get; set; }

        public virtual long StartDelay { get; set; }

        public virtual Animator SetDuration (long duration)
        {
            Duration = duration;
            return this;
        }

        public event EventHandler AnimationEnd;

        /// <summary>
        /// Does nothing: the target never changes and AnimationEnd is never raised, unlike Android,
        /// which runs the animation and raises it at the end.
        /// </summary>
        public virtual void Start ()
        {
        }

        public virtual void Cancel ()
        {
        }
    }

    [Register ("android/animation/ValueAnimator", DoNotGenerateAcw = true)]
    public class ValueAnimator : Animator
    {
        public virtual int RepeatCount { get; set; }

        public virtual ValueAnimatorRepeatMode RepeatMode { get; set; } = ValueAnimatorRepeatMode.Restart;
    }

    public enum ValueAnimatorRepeatMode
    {
        Restart = 1,
        Reverse = 2,
    }

    [Register ("android/animation/ObjectAnimator", DoNotGenerateAcw = true)]
    public sealed class ObjectAnimator : ValueAnimator
    {
        ObjectAnimator (Java.Lang.Object target)
        {
            Target = target;
        }

        public override Animator SetDuration (long duration)
        {
            Duration = duration;
            return this;
        }

        internal Java.Lang.Object Target { get; }

        /// <summary>
        /// The values are dropped and only the target is kept; Android animates them.
        /// </summary>
        public static ObjectAnimator OfPropertyValuesHolder (Java.Lang.Object target, params PropertyValuesHolder[] values) => new ObjectAnimator (target);
    }

    [Register ("android/animation/PropertyValuesHolder", DoNotGenerateAcw = true)]
    public class PropertyValuesHolder : Java.Lang.Object
    {
        PropertyValuesHolder (string propertyName)
        {
            PropertyName = propertyName;
        }

        internal string PropertyName { get; }

        public static PropertyValuesHolder OfFloat (string propertyName, params float[] values) => new PropertyValuesHolder (propertyName);
    }
}
