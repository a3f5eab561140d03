/*
 * Lets the user pan a cached image view with one finger and pinch to zoom it between 1x and 4x.
 * The scale detector sees every touch event first and updates the scale factor. OnTouchEvent then
 * moves the pan offset, following the active pointer when not scaling and the pinch focus point
 * while scaling. OnDraw applies that translation and scale around the focus before the base view
 * draws the image. The file also declares small event-argument classes that only carry page and
 * tab position and state values.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

using FFImageLoading.Cross;

namespace LorveNex.Droid.Views.Subviews
{
    public class ZoomImageView : MvxCachedImageView
    {
        /// <summary>
        /// Marks that no finger is being tracked, from Up or Cancel until the next Down.
        /// </summary>
        const int _invalidPointerId = -1;
        /// <summary>
        /// Pan offset in pixels, accumulated across moves and applied as a canvas translation in
        /// OnDraw.
        /// </summary>
        float _posX;
        float _posY;

        float _lastTouchX;
        float _lastTouchY;

        float _lastGestureX;
        float _lastGestureY;
        int _activePointerId = _invalidPointerId;
        ScaleGestureDetector _scaleDetector;
        /// <summary>
        /// 1 means unzoomed; the detector callback keeps it between 1 and 4.
        /// </summary>
        float _scaleFactor = 1f;

        public ZoomImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _scaleDetector = new ScaleGestureDetector(context, new ScaleListener(
                d =>
                {
                    // The detector reports the change since the last handled event, so factors are
                    // multiplied together. For example, 2.0 followed by 1.5 gives 3.0.
                    _scaleFactor *= d.ScaleFactor;
                    // For example, 3.5 × 1.5 = 5.25 is capped to 4, and 0.8 × 1.1 = 0.88 is raised
                    // to 1.
                    _scaleFactor = Math.Max(1f, Math.Min(_scaleFactor, 4.0f));
                    Invalidate();
                }
            ));
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            _scaleDetector.OnTouchEvent(ev);
            var action = ev.Action;
            // Masking removes the pointer index bits, so PointerDown and PointerUp match whichever
            // finger caused them.
            switch (action & MotionEventActions.Mask)
            {
                case MotionEventActions.Down:
                    if (!_scaleDetector.IsInProgress)
                    {
                        var x = ev.GetX();
                        var y = ev.GetY();

                        _lastTouchX = x;
                        _lastTouchY = y;
                        _activePointerId = ev.GetPointerId(0);
                    }

                    break;
                case MotionEventActions.PointerDown:
                    // Recording the focus when a second finger lands makes the first scaling Move
                    // measure its delta from here rather than from an older focus.
                    if (_scaleDetector.IsInProgress)
                    {
                        var focusX = _scaleDetector.FocusX;
                        var focusY = _scaleDetector.FocusY;

                        _lastGestureX = focusX;
                        _lastGestureY = focusY;
                    }
                    break;
                case MotionEventActions.Move:
                    if (!_scaleDetector.IsInProgress)
                    {
                        // Pointer indices shift as fingers lift, so the tracked id is mapped to
                        // its current index on every move.
                        var pointerIndex = ev.FindPointerIndex(_activePointerId);
                        float x = ev.GetX(pointerIndex);
                        float y = ev.GetY(pointerIndex);
                        // Calculate the distance moved
                        float dx = x - _lastTouchX;
                        float dy = y - _lastTouchY;

                        _posX += dx;
                        _posY += dy;

                        Invalidate();

                        // Remember this touch position for the next move event
                        _lastTouchX = x;
                        _lastTouchY = y;
                    }
                    else
                    {
                        // we are scaling.
                        var focusX = _scaleDetector.FocusX;
                        var focusY = _scaleDetector.FocusY;
                        // Calculate the distance moved
                        float dx = focusX - _lastGestureX;
                        float dy = focusY - _lastGestureY;

                        _posX += dx;
                        _posY += dy;

                        Invalidate();

                        // Remember this touch position for the next move event
                        _lastGestureX = focusX;
                        _lastGestureY = focusY;
                    }
                    break;
                case MotionEventActions.Up:
                    _activePointerId = _invalidPointerId;
                    break;
                case MotionEventActions.Cancel:
                    _activePointerId = _invalidPointerId;
                    break;
                case MotionEventActions.PointerUp:
                    // Pulls the index of the lifting finger out of the action bits. The second of
                    // two fingers yields index 1.
                    int pointerIndex1 = (int)(ev.Action & MotionEventActions.PointerIndexMask) >> (int)MotionEventActions.PointerIndexShift;
                    int pointerId = ev.GetPointerId(pointerIndex1);
                    if (pointerId == _activePointerId)
                    {
                        // This was our active pointer going up. Choose a new
                        // active pointer and adjust accordingly.
                        int newPointerIndex = pointerIndex1 == 0 ? 1 : 0;
                        _lastTouchX = ev.GetX(newPointerIndex);
                        _lastTouchY = ev.GetY(newPointerIndex);
                        _activePointerId = ev.GetPointerId(newPointerIndex);
                    }
                    else
                    {
                        // The active finger's index may have changed, so its position is re-read
                        // to avoid a jump on the next Move.
                        int tempPointerIndex = ev.FindPointerIndex(_activePointerId);
                        _lastTouchX = ev.GetX(tempPointerIndex);
                        _lastTouchY = ev.GetY(tempPointerIndex);
                    }
                    break;
            }

            // Returning true keeps the view receiving the rest of the gesture's events.
            return true;
        }

        protected override void OnDraw(Canvas canvas)
        {
            // Save and Restore limit the translation and scale to this draw pass.
            canvas.Save();

            canvas.Translate(_posX, _posY);
            if (_scaleDetector.IsInProgress)
            {
                canvas.Scale(_scaleFactor, _scaleFactor, _scaleDetector.FocusX, _scaleDetector.FocusY);
            }
            else
            {
                // Outside a pinch, the last recorded focus stays the pivot, so the image keeps the
                // zoom anchor from the previous gesture.
                canvas.Scale(_scaleFactor, _scaleFactor, _lastGestureX, _lastGestureY);
            }

            base.OnDraw(canvas);

            canvas.Restore();
        }

        /// <summary>
        /// Adapts the detector's listener to a delegate. Returning true marks each scale step as
        /// handled, so the next ScaleFactor is measured from this event.
        /// </summary>
        class ScaleListener : ScaleGestureDetector.SimpleOnScaleGestureListener
        {
            readonly Action<ScaleGestureDetector> _callback;

            public ScaleListener(Action<ScaleGestureDetector> callback)
            {
                _callback = callback;
            }

            public override bool OnScale(ScaleGestureDetector detector)
            {
                _callback(detector);
                return true;
            }
        }
    }

    public class PageScrollStateChangedEventArgs : EventArgs
    {
        public int State { get; set; }
    }

    public class PageScrolledEventArgs : EventArgs
    {
        public int Position { get; set; }
        public float PositionOffset { get; set; }
        public int PositionOffsetPixels { get; set; }
    }

    public class PageSelectedEventArgs : EventArgs
    {
        public int Position { get; set; }
    }

    public class TabReselectedEventArgs : EventArgs
    {
        public int Position { get; set; }
    }
}
