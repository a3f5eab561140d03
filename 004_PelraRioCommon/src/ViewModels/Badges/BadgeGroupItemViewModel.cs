/*
 * Shows one brand's earned badges as a group. The header uses the brand's wide image, and the
 * cells are built from the badges, optionally capped. The full array is kept for a View All
 * navigation to BrandBadgesEarnedViewModel, and RemoveBadge drops a cell from the live list by
 * badge id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared;
using PelraRio.Common.Models.Domain;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.Common.ViewModels.Common;
using PelraRio.Common.ViewModels.Profile.Badges;
using PelraRio.Domain.Gear;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using PelraRio.Domain;
using PelraRio.Common.Style;

namespace PelraRio.Common.ViewModels.Badges
{
	public partial class BadgeGroupItemViewModel : NestedCollectionViewModel<BadgeCellViewModel>
	{
		/// <summary>
		/// The View All threshold. It is separate from the constructor's maxBadgeCount, which
		/// callers pass.
		/// </summary>
		public static readonly int MaxNumBadges = 3;

		private readonly Brand _brand;
		private readonly UserBadge[] _userBadges;
		protected readonly IMvxNavigationService NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

		/// <summary>
		/// All of the brand's badges are kept for "View All"; the group itself shows at most
		/// maxBadgeCount of them when one is given.
		/// </summary>
		public BadgeGroupItemViewModel(Brand brand, IEnumerable<UserBadge> userBadges, int? maxBadgeCount = null)
			: base(brand?.WideImageOnWhiteUrl, false, false, ShownBadges(userBadges.SafeToArray(), maxBadgeCount), null, null)
		{
			_brand = brand;
			// The array is built again here because the one made for ShownBadges is not stored.
			_userBadges = userBadges.SafeToArray();
		}

		/// <summary>
		/// For example, with 5 badges and maxBadgeCount 3, Take keeps the first 3 cells. With no
		/// cap, all 5 become cells.
		/// </summary>
		private static IEnumerable<BadgeCellViewModel> ShownBadges(UserBadge[] userBadges, int? maxBadgeCount) =>
			(maxBadgeCount.HasValue ? userBadges.Take(maxBadgeCount.Value) : userBadges).Select(b => new BadgeCellViewModel(b));

		/// <summary>
		/// Counts every badge of the brand, not only the cells shown.
		/// </summary>
		public int Count => _userBadges.Length;

		public virtual IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

		/// <summary>
		/// A new command is built on every get.
		/// </summary>
		public IMvxAsyncCommand ShowAllCommand => new MvxAsyncCommand(ShowAllBadgesForBrand);

		public string ShowAllText => "View All";

		/// <summary>
		/// For example, with MaxNumBadges 3, a Count of 3 hides the link and a Count of 4 shows it.
		/// </summary>
		public bool HideShowAll => Count <= MaxNumBadges;

		public Brand Brand => _brand;

		public void RemoveBadge(long userBadgeId)
		{
			// Returns quietly unless Items is this exact collection type, so removal only happens
			// when it is.
			if (!(Items is MvvmCross.ViewModels.MvxObservableCollection<NestedCollectionItemViewModel<PelraRio.Domain.UserBadge>> itemsList)) return;

			// Only the first badge with a matching id is removed, and an id that is not found
			// changes nothing.
			var toRemove = itemsList.FirstOrDefault(b => (long?)b.Item.Id == userBadgeId);
			if (toRemove != null) itemsList.Remove(toRemove);
		}

		private async Task<bool> ShowAllBadgesForBrand()
		{
			// Passes the full badge array, not the capped cells.
			return await NavigationService.Navigate<BrandBadgesEarnedViewModel, BrandBadgesEarnedViewModel.Params>(
				new BrandBadgesEarnedViewModel.Params(_brand, _userBadges));
		}
	}
}
