/*
 * Draws a circular badge: a filled circle with an accent-colored ring painted in OnDraw, an icon
 * inset inside the ring, and a level number pinned to the bottom right. Initialize builds both
 * child views first, then registers bindings that MvvmCross applies once a UserBadge data context
 * arrives. The two color properties connect binding to drawing: each setter stores its value and
 * calls Invalidate, so the next OnDraw repaints with it. AccentColor also tints the icon, so it
 * relies on the image view already existing.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using PelraRio.Domain;
using FFImageLoading.Cross;
using LorveNex.Droid.Helpers;
using MvvmCross.Base;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;
using System;

namespace LorveNex.Droid.Views.Subviews.Badges
{
	public class BadgeView : RelativeLayout, IMvxBindingContextOwner
	{
		#region Fields

		private MvxCachedImageView _imageView;

		private StrokeTextView _levelTextView;

		private const int _borderSize = 14;

		private Color _badgeBackgroundColor;

		private Color _accentColor;

		#endregion Fields

		#region Constructors

		public BadgeView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected BadgeView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public BadgeView(Context context) : base(context)
		{
			Initialize();
		}

		public BadgeView(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			Initialize();
		}

		public BadgeView(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{
			Initialize();
		}

		#endregion Constructors

		#region Methods

		public void Initialize()
		{
			// ViewGroups skip OnDraw by default; without this call only the children would appear,
			// and the circle and ring would never be painted.
			SetWillNotDraw(false);

			this.CreateBindingContext();

			SetupImageView();

			SetupLevelText();

			// Bindings wait until DataContext is first set. By then SetupImageView has run, which
			// the AccentColor setter needs because it touches _imageView.
			this.DelayBind(() =>
			{
				var set = this.CreateBindingSet<BadgeView, UserBadge>();

				set.Bind(_imageView)
					.For(v => v.ImagePath)
					.To(vm => vm.IconName);

				set.Bind(_levelTextView)
					.To(vm => vm.Level);

				set.Bind(this)
					.For(v => v.BadgeBackgroundColor)
					.To(vm => vm.BackgroundColor)
					.WithConversion("NativeColor");

				set.Bind(this)
					.For(v => v.AccentColor)
					.To(vm => vm.AccentColor)
					.WithConversion("NativeColor");

				set.Apply();
			});
		}

		private void SetupImageView()
		{
			var layoutParams = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

			_imageView = new MvxCachedImageView(Context)
			{
				LayoutParameters = layoutParams
			};

			// Margins equal to the ring width keep the icon inside the ring. Setting them after
			// assigning the params still works because it is the same params object.
			layoutParams.SetMargins(_borderSize, _borderSize, _borderSize, _borderSize);

			_imageView.SetScaleType(ImageView.ScaleType.FitCenter);

			AddView(_imageView);
		}

		private void SetupLevelText()
		{
			var layoutParams = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
			// Anchors the full-width level text to the bottom edge, where right gravity puts the
			// number in the lower right corner over the icon.
			layoutParams.AddRule(LayoutRules.AlignParentBottom);

			_levelTextView = new StrokeTextView(Context)
			{
				LayoutParameters = layoutParams,
				Gravity = Android.Views.GravityFlags.Right,
				TextSize = 25,
			};
			_levelTextView.SetTypeface(null, TypefaceStyle.Bold);
			_levelTextView.SetTextColor(Color.Black);
			_levelTextView.SetPadding(0, 0, 10, 0);

			_levelTextView.SetStrokeColor(0x00FFFFFF);
			_levelTextView.SetStrokeWidth(Android.Util.ComplexUnitType.Dip, 1.3f);


			AddView(_levelTextView);
		}

		protected override void OnDraw(Canvas canvas)
		{
			// The radius comes from the width only, so the circle assumes a square view. A
			// 200-pixel-wide canvas gives 100 - 14 = 86.
			int radius = canvas.Width / 2 - _borderSize;

			var borderPaint = new Paint
			{
				AntiAlias = true,
				Color = AccentColor,
				StrokeWidth = _borderSize
			};

			borderPaint.SetStyle(Paint.Style.Stroke);

			var backgroundPaint = new Paint
			{
				AntiAlias = true,
				Color = _badgeBackgroundColor
			};

			// The ring is stroked first and the fill is drawn over it at the same radius. A stroke
			// straddles its path, so with width 14 the fill hides the inner 7 pixels and the
			// visible ring runs from radius 86 to 93.
			canvas.DrawCircle(canvas.Width / 2, canvas.Height / 2, radius, borderPaint);
			canvas.DrawCircle(canvas.Width / 2, canvas.Height / 2, radius, backgroundPaint);
		}

		public Color BadgeBackgroundColor
		{
			get => _badgeBackgroundColor;
			set
			{
				_badgeBackgroundColor = value;
				Invalidate();
			}
		}

		public Color AccentColor
		{
			get => _accentColor;
			set
			{
				// A fully transparent accent, such as a default Color, is replaced by a fixed
				// fallback color, so the ring and the tint never vanish.
				_accentColor = value.A != 0 ? value : Color.Rgb(249, 182, 38);
				// Multiply mode tints the icon's pixels with the accent color.
				_imageView.SetColorFilter(_accentColor, PorterDuff.Mode.Multiply);
				Invalidate();
			}
		}

		#endregion Methods

		#region IMvxBindingContextOwner

		/// <summary>
		/// MvvmCross clears this property when bindings are cleared, dropping the view's hold on
		/// the badge.
		/// </summary>
		[MvxSetToNullAfterBinding]
		public object DataContext
		{
			get => BindingContext.DataContext;
			set => BindingContext.DataContext = value;
		}

		public IMvxBindingContext BindingContext { get; set; }

		#endregion IMvxBindingContextOwner
	}
}
