/*
 * Connects one row of the challenge list to its ChallengeListItemViewModel. The constructor finds
 * the ChallengeCardView inside the inflated row. It then sets up a deferred binding set that
 * pushes the view model's title, dates, status text and colour, image stream function and accepted
 * flag onto the matching card properties.
 */
using System;
using MvvmCross.DroidX.RecyclerView;
using PelraRio.Common.ViewModels.Challenges;
using Android.Content;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Binding.BindingContext;
using Wellaro.Xamarin.Images;
using String = Java.Lang.String;
using Android.Content.Res;
using Esri.ArcGISRuntime.Geometry;
using Android.Graphics;
using Esri.ArcGISRuntime;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.Security;
using Android.Util;
using Esri.ArcGISRuntime.Data;

namespace LorveNex.Droid.UI.Challenges
{
    public class ChallengeListItemViewHolder : MvxRecyclerViewHolder
    {
        private readonly Context _context;
        public ChallengeListItemViewHolder(View itemView, IMvxAndroidBindingContext context)
            : base(itemView, context)
        {
            _context = itemView.Context;

            var cardView = itemView.FindViewById<ChallengeCardView>(Resource.Id.challengeCardView);   

            // DelayBind holds the block back until the holder has a DataContext, so the typed
            // binding set is built against a real view model.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<ChallengeListItemViewHolder, ChallengeListItemViewModel>();
                set.Bind(cardView).For(v => v.Title).To(vm => vm.Title);
                set.Bind(cardView).For(v => v.Dates).To(vm => vm.Dates);
                set.Bind(cardView).For(v => v.StatusText).To(vm => vm.Status);
                // The view model's colour goes through the converter registered as "NativeColor"
                // before it reaches the card's StatusColor.
                set.Bind(cardView).For(v => v.StatusColor).To(vm => vm.StatusColor).WithConversion("NativeColor");
                set.Bind(cardView).For(v => v.ImageStream).To(vm => vm.ImageStreamFunc);
                set.Bind(cardView).For(v => v.ShowAccepted).To(vm => vm.Accepted);

                // None of the bindings declared above take effect until Apply runs.
                set.Apply();
            });
        }
    }
}
