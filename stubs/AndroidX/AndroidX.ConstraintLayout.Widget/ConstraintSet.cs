// Stand-in for AndroidX.ConstraintLayout.Widget.ConstraintSet (AndroidX ConstraintLayout): a set of
// constraints for the children of a ConstraintLayout. It keeps the constraints the code adds, per view
// id; applying it hands a copy to the layout, which keeps it. Nothing is laid out.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace AndroidX.ConstraintLayout.Widget
{
    [Register ("androidx/constraintlayout/widget/ConstraintSet", DoNotGenerateAcw = true)]
    public class ConstraintSet : Java.Lang.Object
    {
        public const int MatchConstraint = 0;
        public const int MatchConstraintSpread = 0;
        public const int Left = 1;
        public const int Right = 2;
        public const int Top = 3;
        public const int Bottom = 4;

        readonly Dictionary<int, Constraint> constraints = new Dictionary<int, Constraint> ();

        public ConstraintSet ()
        {
        }

        /// <summary>The constraints of one view, as set.</summary>
        internal sealed class Constraint
        {
            public readonly Dictionary<int, (int endId, int endSide, int margin)> Connections = new Dictionary<int, (int, int, int)> ();
            public int? Width, Height, DefaultWidth, DefaultHeight, MinHeight, MinWidth;
            public float? PercentWidth, PercentHeight;

            public Constraint Copy ()
            {
                var copy = new Constraint {
                    Width = Width, Height = Height, DefaultWidth = DefaultWidth, DefaultHeight = DefaultHeight,
                    MinHeight = MinHeight, MinWidth = MinWidth, PercentWidth = PercentWidth, PercentHeight = PercentHeight,
                };
                foreach (var pair in Connections)
                    copy.Connections[pair.Key] = pair.Value;
                return copy;
            }
        }

        Constraint For (int viewId) => constraints.TryGetValue (viewId, out var c) ? c : (constraints[viewId] = new Constraint ());

        /// <summary>Takes the constraints the layout keeps (those last applied to it).</summary>
        public virtual void Clone (ConstraintLayout constraintLayout)
        {
            // Unlike the library, whose clone reads each child's layout parameters, this stub sees
            // only what ApplyTo last stored on the layout. Constraints from a child's own layout
            // parameters never appear here.
            constraints.Clear ();
            if (constraintLayout?.AppliedConstraints != null)
                foreach (var pair in constraintLayout.AppliedConstraints.constraints)
                    constraints[pair.Key] = pair.Value.Copy ();
        }

        internal virtual void Clone (ConstraintSet set)
        {
            constraints.Clear ();
            foreach (var pair in set.constraints)
                constraints[pair.Key] = pair.Value.Copy ();
        }

        public virtual void Connect (int startID, int startSide, int endID, int endSide) => Connect (startID, startSide, endID, endSide, 0);

        public virtual void Connect (int startID, int startSide, int endID, int endSide, int margin) => For (startID).Connections[startSide] = (endID, endSide, margin);

        public virtual void ConstrainHeight (int viewId, int height) => For (viewId).Height = height;

        public virtual void ConstrainDefaultWidth (int viewId, int width) => For (viewId).DefaultWidth = width;

        public virtual void ConstrainDefaultHeight (int viewId, int height) => For (viewId).DefaultHeight = height;

        public virtual void ConstrainMinHeight (int viewId, int height) => For (viewId).MinHeight = height;

        public virtual void ConstrainPercentWidth (int viewId, float percent) => For (viewId).PercentWidth = percent;

        public virtual void ConstrainPercentHeight (int viewId, float percent) => For (viewId).PercentHeight = percent;

        public virtual void ApplyTo (ConstraintLayout constraintLayout)
        {
            // Unlike the library, which writes the constraints into each child's layout
            // parameters, this stub only stores a copy on the layout, and no view moves.
            var copy = new ConstraintSet ();
            copy.Clone (this);
            constraintLayout.AppliedConstraints = copy;
        }
    }
}
