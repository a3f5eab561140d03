/*
 * Draws a trip as a horizontal timeline: a line between start and end markers, with one icon per
 * waypoint placed along it in proportion to its timestamp between the earliest and latest
 * waypoint, and those two times printed under the ends. Waypoints arrive through the Waypoints
 * property, which subscribes to the collection and rebuilds the list of TimelineItem objects;
 * later adds and removals update that list incrementally. OnDraw writes each item's horizontal
 * position and OnTouchEvent reads it back, so taps can only hit icons drawn at least once; a hit
 * runs WaypointTappedCommand with the waypoint's id, type and location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Android.Graphics;
using Android.Content;
using Android.Util;
using Android.Views;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Location;
using JalvoTro.Shared;
using PelraRio.Common.Models.CommandParameters;
using PelraRio.Domain;

namespace LorveNex.Droid.Views.Subviews.Trips
{
    public class TripTimelineView : Android.Views.View
    {
        /// <summary>
        /// Earliest and latest waypoint times; they stay at the default DateTimeOffset value, equal
        /// to MinValue, until DrawTimeline runs, and OnDraw uses that to hide the time labels.
        /// </summary>
        private DateTimeOffset _startTime;
        private DateTimeOffset _endTime;

        private Paint _linePaint;
        private Paint _textPaint;

        /// <summary>
        /// Drawn items, filled by DrawTimeline and edited by WaypointsCollectionChanged; OnDraw
        /// stores each item's XPosition here for OnTouchEvent.
        /// </summary>
        private List<TimelineItem> _timelineItems = new List<TimelineItem>();

        private Bitmap _startWaypointBitmap;
        private Bitmap _endWaypointBitmap;

        private MvxObservableCollection<IWaypointForDrawing> _waypoints;

        protected TripTimelineView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) => Initialize();

        public TripTimelineView(Context context) : base(context) => Initialize();

        public TripTimelineView(Context context, IAttributeSet attrs) : base(context, attrs) => Initialize();

        public TripTimelineView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => Initialize();

        private void Initialize()
        {
            CreateLinePaint();
            CreateTextPaint();

            // The unscaled source bitmaps are kept and scaled to the view's height on every draw.
            _startWaypointBitmap = BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.timeline_line_start);
            _endWaypointBitmap = BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.timeline_line_end);
        }

        private void CreateLinePaint()
        {
            _linePaint = new Paint(PaintFlags.AntiAlias);
            _linePaint.SetStyle(Paint.Style.Stroke);
            _linePaint.Color = Color.Black;
        }

        private void CreateTextPaint()
        {
            _textPaint = new Paint(PaintFlags.AntiAlias);
            _textPaint.SetStyle(Paint.Style.Fill);
            _textPaint.Color = Color.Black;
            _textPaint.TextSize = 25;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            canvas.DrawColor(Color.Transparent);
            try
            {
                if (_linePaint == null) CreateLinePaint();
                if (_textPaint == null) CreateTextPaint();

                // Sizes follow the view height: with Height 90, end markers are 30 px square at
                // top 30, the line is inset 15 px and sits at y 45, waypoint icons are 45 px
                // square drawn from y 0, and the text baseline is 30 + 30 + 25 + 5 = 90.
                int startAndEndBitmapSize = Height / 3;
                int startAndEndTopOffset = Height / 2 - startAndEndBitmapSize / 2;
                int horizontalPadding = startAndEndBitmapSize / 2;

                int waypointBitmapSize = Height / 2;

                var textY = startAndEndTopOffset + startAndEndBitmapSize + _textPaint.TextSize + 5;

                canvas.DrawLine(horizontalPadding, Height / 2, Width - horizontalPadding, Height / 2, _linePaint);
                canvas.DrawBitmap(Bitmap.CreateScaledBitmap(_startWaypointBitmap, startAndEndBitmapSize, startAndEndBitmapSize, true), 0, startAndEndTopOffset, null);
                canvas.DrawBitmap(Bitmap.CreateScaledBitmap(_endWaypointBitmap, startAndEndBitmapSize, startAndEndBitmapSize, true), Width - startAndEndBitmapSize, startAndEndTopOffset, null);

                foreach (var item in _timelineItems)
                {
                    var xPosition = TripTimeToXPosition(item.Timestamp, waypointBitmapSize, horizontalPadding);
                    item.XPosition = xPosition;
                    canvas.DrawBitmap(Bitmap.CreateScaledBitmap(item.Bitmap, waypointBitmapSize, waypointBitmapSize, true), xPosition, 0, null);
                }

                if (_startTime != DateTimeOffset.MinValue)
                {
                    canvas.DrawText(_startTime.ToString("h:mm tt"), 0, textY, _textPaint);
                }

                if (_endTime != DateTimeOffset.MinValue)
                {
                    // The end label starts two marker widths plus 10 px in from the right edge;
                    // the text width is not measured.
                    canvas.DrawText(_endTime.ToString("h:mm tt"), Width - (startAndEndBitmapSize * 2) - 10, textY, _textPaint);
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Maps a time linearly onto the line and returns the icon's left edge so the icon is
        /// centred on that point. Example: Width 615, offset 15, icon 45, a pin 1800 s into a 7200
        /// s trip gives 0.25 × 585 = 146, then 146 − 22 + 15 = 139. A zero-length trip puts every
        /// icon at the middle, and times outside the start–end range map beyond the line ends.
        /// </summary>
        private int TripTimeToXPosition(DateTimeOffset time, int waypointBitmapSize, int horizontalOffset)
        {
            var tripDuration = _endTime.ToUnixTimeSeconds() - _startTime.ToUnixTimeSeconds();
            var pinTime = time.ToUnixTimeSeconds() - _startTime.ToUnixTimeSeconds();

            var percentageOfCompletion = tripDuration == 0 ? 0.5f : ((float)pinTime) / tripDuration;
            var availableWidth = Width - horizontalOffset * 2;

            return (int)(availableWidth * percentageOfCompletion) - (waypointBitmapSize / 2) + horizontalOffset;
        }

        private void DrawTimeline(MvxObservableCollection<IWaypointForDrawing> waypoints)
        {
            // A null or empty collection returns early, leaving earlier items and times as they
            // were.
            if (waypoints == null || waypoints.Count <= 0)
                return;

            _startTime = waypoints.Min(w => w.Timestamp);
            _endTime = waypoints.Max(w => w.Timestamp);

            // EndTrip waypoints are left out because the right-hand end marker already stands for
            // them; Id.Value throws if a waypoint has no Id.
            _timelineItems = waypoints.Where(w => w.WaypointType != WaypointType.EndTrip)
                                      .Select(w => new TimelineItem(w.Id.Value, w.WaypointType, new MvxCoordinates { Latitude = (double)w.Latitude, Longitude = (double)w.Longitude }, w.Timestamp, BitmapFactory.DecodeResource(Context.Resources, GetDrawableIdForWaypoint(w)))).ToList();
            Invalidate();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                // A tap matches an item when its x is within 40 px of the icon's left edge, e.g.
                // XPosition 139 accepts x from 99 to 179; the vertical position is ignored.
                int touchThreshold = 40;
                float touchX = e.GetX();

                foreach (var item in _timelineItems)
                {
                    if (item.XPosition <= touchX + touchThreshold && item.XPosition >= touchX - touchThreshold)
                    {
                        var parameter = new WaypointDetailsCommandParameter(item.WaypointId, item.WaypointType, new MvxGeoLocation { Coordinates = item.WaypointCoordinates });
                        // The first matching item whose command can execute consumes the event; if
                        // its command refuses, the loop keeps checking the remaining items.
                        if (WaypointTappedCommand?.CanExecute(parameter) ?? false)
                        {
                            WaypointTappedCommand.Execute(parameter);
                            return true;
                        }
                    }
                }
            }

            // Returning false for a down event means Android sends no further events of that
            // gesture to this view.
            return false;
        }

        /// <summary>
        /// Resolves the waypoint's image name, lowercased and without extension, to a drawable id
        /// in the app package; GetIdentifier returns 0 when no drawable has that name.
        /// </summary>
        private int GetDrawableIdForWaypoint(IWaypointForDrawing waypoint) => Context.Resources.GetIdentifier(System.IO.Path.GetFileNameWithoutExtension(waypoint.GetImageName().ToLower()), "drawable", Context.PackageName);

        /// <summary>
        /// Incremental update: removed waypoints are matched by Id, new ones are appended with a
        /// freshly decoded bitmap, EndTrip ones included, and _startTime and _endTime are not
        /// recalculated.
        /// </summary>
        private void WaypointsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var oldItem in e.OldItems)
                {
                    var waypoint = (oldItem as IWaypointForDrawing);
                    var existingTimelineItem = _timelineItems.FirstOrDefault(i => i.WaypointId == waypoint.Id);

                    if (existingTimelineItem != null)
                    {
                        _timelineItems.Remove(existingTimelineItem);
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (var newItem in e.NewItems)
                {
                    var waypoint = (newItem as IWaypointForDrawing);
                    _timelineItems.Add(new TimelineItem(waypoint.Id.Value, waypoint.WaypointType, new MvxCoordinates { Latitude = (double)waypoint.Latitude, Longitude = (double)waypoint.Longitude }, waypoint.Timestamp, BitmapFactory.DecodeResource(Context.Resources, GetDrawableIdForWaypoint(waypoint))));
                }
            }
            Invalidate();
        }

        public MvxObservableCollection<IWaypointForDrawing> Waypoints
        {
            get => _waypoints;
            set
            {
                // Unsubscribes from the previous collection and drops its items, so events from it
                // no longer reach this view.
                if (_waypoints != null)
                {
                    _waypoints.CollectionChanged -= WaypointsCollectionChanged;
                    foreach (IWaypointForDrawing waypoint in _waypoints)
                    {
                        var tlItem = _timelineItems.FirstOrDefault(i => i.WaypointId == waypoint.Id);
                        if (tlItem != null)
                        {
                            _timelineItems.Remove(tlItem);
                        }
                    }
                }

                _waypoints = value;
                if (_waypoints != null)
                {
                    _waypoints.CollectionChanged += WaypointsCollectionChanged;
                    // DrawTimeline replaces the item list wholesale; setting null removes the old
                    // items but skips DrawTimeline, so no redraw is requested here.
                    DrawTimeline(_waypoints);
                }
            }
        }

        public ICommand WaypointTappedCommand { get; set; }
    }

    /// <summary>
    /// Snapshot of a waypoint's id, type, coordinates, time and decoded icon, plus the mutable
    /// XPosition that OnDraw writes and OnTouchEvent reads.
    /// </summary>
    public class TimelineItem
    {
        public TimelineItem(int waypointId, WaypointType waypointType, MvxCoordinates waypointCoordinates, DateTimeOffset timestamp, Bitmap bitmap)
        {
            WaypointId = waypointId;
            WaypointType = waypointType;
            WaypointCoordinates = waypointCoordinates;
            Timestamp = timestamp;
            Bitmap = bitmap;
        }

        public readonly DateTimeOffset Timestamp;
        public readonly Bitmap Bitmap;
        public readonly int WaypointId;
        public readonly WaypointType WaypointType;
        public readonly MvxCoordinates WaypointCoordinates;

        public int XPosition { get; set; }
    }
}
