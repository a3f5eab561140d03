/*
 * Builds the header of a gear details screen from an inflated layout: a tappable image, a notes
 * panel with a toggle, and delete, edit and buy buttons. Initialize inflates the layout into this
 * view, looks up the children and gives each button label an icon-font prefix. It then defers
 * bindings to an IUserGearDetailsViewModel until a data context is set. Bound values arrive
 * through ImageData and the child bindings, while the notes toggle is handled locally by flipping
 * the panel's alpha.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.Gear.Details;
using LorveNex.Droid.UI.Text.Spans;
using LorveNex.Droid.Extensions;
using MvvmCross.Base;
using MvvmCross.Binding;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;
using System;
using Plugin.CurrentActivity;
using System.Linq.Expressions;
using Android.Graphics.Drawables;
using LorveNex.Droid.Helpers;

namespace LorveNex.Droid.Views.Subviews.Gear
{
	public class GearDetailsHeaderView : FrameLayout, IMvxBindingContextOwner
	{
		#region Fields

		private ImageView _imageView;

		private Button _deleteButton;

		private Button _editButton;

		private Button _purchaseButton;

		private LinearLayout _notesContainer;

		private TextView _notesTextView;

		private TextView _notesToggleTextView;

		private byte[] _imageData;

		#endregion Fields

		#region Constructors

		public GearDetailsHeaderView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected GearDetailsHeaderView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public GearDetailsHeaderView(Context context) : base(context)
		{
			Initialize();
		}

		public GearDetailsHeaderView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			Initialize();
		}

		public GearDetailsHeaderView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{
			Initialize();
		}


		#endregion Constructors

		#region Methods


		public void Initialize()
		{
			// The binding context must exist before DelayBind below, which attaches to it.
			this.CreateBindingContext();

			SetBackgroundColor(Color.White);

			// With attachToRoot set to true, the layout is added under this view and the returned
			// view is this view itself, so the lookups below search the new children.
			var view = CrossCurrentActivity.Current.Activity.LayoutInflater.Inflate(Resource.Layout.ViewGearDetailsHeader, this, true);

			_imageView = view.FindViewById<ImageView>(Resource.Id.vessel_image_view);
			_notesContainer = view.FindViewById<LinearLayout>(Resource.Id.vessel_notes_container);
			_notesTextView = view.FindViewById<TextView>(Resource.Id.vessel_notes_text_view);
			_notesToggleTextView = view.FindViewById<TextView>(Resource.Id.vessel_notes_toggle_text_view);
			_deleteButton = view.FindViewById<Button>(Resource.Id.delete_gear_btn);
			_editButton = view.FindViewById<Button>(Resource.Id.edit_gear_btn);
			_purchaseButton = view.FindViewById<Button>(Resource.Id.purchase_gear_btn);

			// One typeface instance serves the notes toggle and all three button icons.
			var fontawesomeTypeFace = Typeface.CreateFromAsset(view.Context.Assets, "FontAwesome5-Solid.otf");

			_notesToggleTextView.Typeface = fontawesomeTypeFace;

			_notesToggleTextView.Click += OnNotesToggle;

			string toLabel = "trash Delete";
			var resLabel = new SpannableString(toLabel);
			// The typeface span covers only the icon name, characters 0 to 5 of "trash Delete",
			// while the color span covers all 12 characters. The icon and the word therefore use
			// different fonts but share one color.
			resLabel.SetSpan(new CustomTypefaceSpan(fontawesomeTypeFace), 0, "trash".Length, SpanTypes.ExclusiveExclusive);
			resLabel.SetSpan(new ForegroundColorSpan(Color.Rgb(182, 62, 65)), 0, toLabel.Length, SpanTypes.InclusiveInclusive);
			_deleteButton.TextFormatted = resLabel;

			string fromLabel = "pencil-alt Edit";
			var resFromLabel = new SpannableString(fromLabel);
			// Same pattern as the delete label, with pencil-alt as the icon name and black as the
			// color.
			resFromLabel.SetSpan(new CustomTypefaceSpan(fontawesomeTypeFace), 0, "pencil-alt".Length, SpanTypes.ExclusiveExclusive);
			resFromLabel.SetSpan(new ForegroundColorSpan(Color.Black), 0, fromLabel.Length, SpanTypes.InclusiveInclusive);
			_editButton.TextFormatted = resFromLabel;

			string repsLabel = "shopping-cart Buy";
			var repsPointsLabel = new SpannableString(repsLabel);
			// Same pattern again, with shopping-cart as the icon name.
			repsPointsLabel.SetSpan(new CustomTypefaceSpan(fontawesomeTypeFace), 0, "shopping-cart".Length, SpanTypes.ExclusiveExclusive);
			repsPointsLabel.SetSpan(new ForegroundColorSpan(Color.Black), 0, repsLabel.Length, SpanTypes.InclusiveInclusive);
			_purchaseButton.TextFormatted = repsPointsLabel;

			this.DelayBind(() =>
			{

				var set = this.CreateBindingSet<GearDetailsHeaderView, IUserGearDetailsViewModel>();

				set.Bind(this)
					.For(v => v.ImageData)
					.To(vm => vm.ImageData);

				set.Bind(_imageView)
					.For(BindingTargets.Click)
					.To(vm => vm.ImageCommand);

				set.Bind(_notesTextView)
					.To(vm => vm.Notes);

				// The toggle appears only when the view model reports notes to show; the boolean
				// converter turns that flag into a visibility.
				set.Bind(_notesToggleTextView)
					.For(BindingTargets.Visibility)
					.To(vm => vm.ShouldShowNotes)
					.WithConversion(Converters.GenericBooleanConverter.VisibilityId);

				// Binding a button without naming a target property attaches the command to its
				// click.
				set.Bind(_deleteButton)
					.To(vm => vm.DeleteCommand);

				set.Bind(_editButton)
					.To(vm => vm.EditCommand);

				set.Bind(_purchaseButton)
					.To(vm => vm.PurchaseCommand);

				set.Bind(_purchaseButton)
					.For(BindingTargets.Visibility)
					.To(vm => vm.ShowPurchaseButton)
					.WithConversion(Converters.GenericBooleanConverter.VisibilityId);

				set.Bind(_editButton)
					.For(BindingTargets.Visibility)
					.To(vm => vm.ShowEditButton)
					.WithConversion(Converters.GenericBooleanConverter.VisibilityId);

				set.Bind(_deleteButton)
					.For(BindingTargets.Visibility)
					.To(vm => vm.ShowDeleteButton)
					.WithConversion(Converters.GenericBooleanConverter.VisibilityId);

				set.Apply();

			});
		}

		private void OnNotesToggle(object sender, EventArgs e)
		{
			// Flips between 0.85 and fully transparent. If the layout starts the container at any
			// other alpha, such as 1, the first tap sets 0.85 instead of hiding the panel.
			_notesContainer.Alpha = _notesContainer.Alpha == 0.85f ? 0f : 0.85f;
		}

		public byte[] ImageData
		{
			get => _imageData;
			set
			{
				// Stored before decoding so that the getter returns exactly what was bound,
				// including null.
				_imageData = value;

				if (value != null)
				{
					// Both target dimensions are the screen width, so the decode is sized for a
					// square about as wide as the display.
					Bitmap bitmap = ImageHelper.DecodeBitmapForSize(
                              value,
                              Context.Resources.DisplayMetrics.WidthPixels,
                              Context.Resources.DisplayMetrics.WidthPixels);

					_imageView.SetImageBitmap(bitmap);
					// CenterCrop fills the image view and trims any overflow, while the
					// placeholder branch below keeps its drawable unscaled.
					_imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
				}
				else
				{
					// With no image bytes, a named placeholder drawable is shown, centered at its
					// own size.
					_imageView.SetImageDrawable(CrossCurrentActivity.Current.Activity.DrawableForName("vessel_placeholder"));
					_imageView.SetScaleType(ImageView.ScaleType.Center);
				}
			}
		}


		#endregion Methods

		#region IMvxBindingContextOwner

		/// <summary>
		/// MvvmCross nulls this property when bindings are cleared, releasing the details view
		/// model.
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
