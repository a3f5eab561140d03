/*
 * Shows one brand's gear catalog grouped by gear type, with an optional filter to a single type.
 * The code relies on Prepare running before Initialize: Prepare stores the brand and starting
 * filter from the navigation bundle, and Initialize then loads the brand image, builds the groups
 * through LoadGear and logs a view event. LoadGear either groups the brand's combined gear by type
 * or, when a filter is set, resolves a typed data service from the IoC container for that one
 * type. Either way the bound collection is refilled and sorted by type name. Each product item
 * receives the add-to-gear and purchase commands.
 */
#nullable enable
namespace PelraRio.Common.ViewModels.Gear.Browse
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Threading.Tasks;
	using Adapters;
	using JalvoTro.Shared.Enums;
	using PelraRio.Common.Extensions;
	using PelraRio.Common.Models.Interaction;
	using PelraRio.Common.Models.Navigation.Bundles;
	using PelraRio.Common.Services.Data.Gear;
	using PelraRio.Common.Services.Media;
	using PelraRio.Common.ViewModels.ListItems;
	using PelraRio.Domain.Gear;
	using PelraRio.LocalStorage.Repository.Gear;
	using MvvmCross;
	using MvvmCross.Commands;
	using MvvmCross.ViewModels;
	using GearType = PelraRio.Domain.Gear.GearType;
	using GearTypeEnum = JalvoTro.Shared.Enums.GearType;
using Color = System.Drawing.Color;

	public class BrandDetailsViewModel : ViewModelBase,
		IMvxViewModel<BrandDetailsBundle>
	{
		private readonly MediaService _mediaService;
		private readonly AddGearNavigationAdapter _addGearNavigationAdapter;
		private readonly GearTypeRepository _gearTypeRepository;
		
		private string? _imagePath;
		private Brand? _brand;
		private GearType? _filter;

		public string? Title => _brand?.Name;
		public string? ImagePath
		{
			get => _imagePath;
			set => SetProperty(ref _imagePath, value);
		}

		/// <summary>
		/// Falls back to gold when no brand has been prepared.
		/// </summary>
		public Color BrandColor => _brand is { } brand
			? brand.BrandBackgroundColor.ToColor()
			: Color.Gold;

		public bool IsFilterApplied => _filter != null;
		/// <summary>
		/// True only when the collection exists and is empty. Because it is computed, LoadGear
		/// raises its change notification by hand.
		/// </summary>
		public bool ShouldShowEmptyState => ProductItemGroupViewModels?.Any() == false;
		/// <summary>
		/// The header is hidden when the brand has no image URL or only whitespace.
		/// </summary>
		public bool ShouldShowHeader => !string.IsNullOrWhiteSpace(_brand?.ImageUrl);

		MvxObservableCollection<ProductGroupViewModel> _productItemGroupViewModels = new();
		public MvxObservableCollection<ProductGroupViewModel> ProductItemGroupViewModels
		{
			get => _productItemGroupViewModels;
			set => SetProperty(ref _productItemGroupViewModels, value);
		}

		public BrandDetailsViewModel(MediaService mediaService,
			AddGearNavigationAdapter addGearNavigationAdapter,
			GearTypeRepository gearTypeRepository)
		{
			_mediaService = mediaService;
			_addGearNavigationAdapter = addGearNavigationAdapter;
			_gearTypeRepository = gearTypeRepository;
		}
		
		public void Prepare(BrandDetailsBundle bundle)
		{
			_brand = bundle.Brand;
			_filter = bundle.Filter;
		}

		public override async Task Initialize()
		{
			// Requests the brand's photo data first, then points ImagePath at the app data folder
			// joined with the brand's image URL.
			var mediaResult = await _mediaService.GetAnglrPhotoData(_brand?.ImageUrl, ZaldevanMediaType.Manufacturer);
			// The assignment runs on the UI thread because SetProperty raises a change
			// notification that the bound view observes.
			await RunOnUIThread(() => ImagePath = $"{FileManager.GetAnglrDataPath()}/{_brand?.ImageUrl}");

			LoadGear();

			var properties = new Dictionary<string, string>
			{
				{ "manufacturer_id", _brand?.Id.ToString() },
				{ "manufacturer", _brand?.Name }
			};
			LoggingService.LogEvent("BrandDetailsViewed", null, properties, false);
			
			await base.Initialize();
		}

		void LoadGear()
		{
			// A null filter loads every gear type. Otherwise only the filter's Id is matched. For
			// example, an Id equal to (int)GearTypeEnum.Rod uses the Rod services, and an Id
			// outside the five handled types throws NotImplementedException.
			var viewModels = _filter is null
				? CreateGroupViewModels()
				: _filter.Id switch
				{
					(int) GearTypeEnum.Lure => CreateGroupViewModel<Lure, PelraRio.Domain.UserGear.UserLure, LureDataService, Services.Data.Gear.UserGear.UserLureDataService>(_filter.Id),
					(int) GearTypeEnum.Vessel => CreateGroupViewModel<Vessel, PelraRio.Domain.UserGear.UserVessel, VesselDataService, Services.Data.Gear.UserGear.UserVesselDataService>(_filter.Id),
					(int) GearTypeEnum.Rod => CreateGroupViewModel<Rod, PelraRio.Domain.UserGear.UserRod, RodDataService, Services.Data.Gear.UserGear.UserRodDataService>(_filter.Id),
					(int) GearTypeEnum.Reel => CreateGroupViewModel<Reel, PelraRio.Domain.UserGear.UserReel, ReelDataService, Services.Data.Gear.UserGear.UserReelDataService>(_filter.Id),
					(int) GearTypeEnum.Line => CreateGroupViewModel<Line, PelraRio.Domain.UserGear.UserLine, LineDataService, Services.Data.Gear.UserGear.UserLineDataService>(_filter.Id),
					_ => throw new NotImplementedException($"Unknown filter {_filter.Id}")
				};
			
			// Fills the existing collection instance in place rather than assigning a new one, so
			// the property setter is not used.
			ProductItemGroupViewModels.ReplaceWith(viewModels.OrderBy(i => i.GearType.Name));
			RaisePropertyChanged(nameof(ShouldShowEmptyState));
		}

		/// <summary>
		/// Logs the choice, with "All" for a null type, then stores the filter, notifies
		/// IsFilterApplied and rebuilds the list.
		/// </summary>
		void SetFilter(GearType? type)
		{
			var properties = new Dictionary<string, string>
			{
				{ "type", type?.ToString() ?? "All" },
				{ "manufacturer_id", _brand?.Id.ToString() },
				{ "manufacturer", _brand?.Name }
			};
			LoggingService.LogEvent("Brand Details filter applied", properties: properties);
			
			_filter = type;
			RaisePropertyChanged(nameof(IsFilterApplied));
			LoadGear();
		}

		/// <summary>
		/// Returns at most one group. It returns an empty list when the gear type lookup fails,
		/// when the item fetch fails, or when the brand has no items of this type.
		/// </summary>
		List<ProductGroupViewModel> CreateGroupViewModel<T, TUserGear, TDataService, TUserDataService>(int gearTypeId)
			where T : GearFamily, IBrowsableGearProduct
			where TUserGear : PelraRio.Domain.UserGear.UserGear
			where TDataService : class, PelraRio.Common.ServiceDefinition.Gear.IBrowsableGearProductGearService<T>
			where TUserDataService : class
		{
			var getResult = _gearTypeRepository.Get(gearTypeId);
			var goodBrands = Mvx.IoCProvider.Resolve<TDataService>().GetAllGoodItemsForBrand(_brand);
			if (getResult.Success && goodBrands.Success && goodBrands.Payload.Any())
			{
				var gearType = getResult.Payload.ToDomain(); // PelraRio.Common.Services.Data.Gear.GearTypeExtensions
				return new List<ProductGroupViewModel>
				{
					new (gearType,
						goodBrands.Payload.Select(i => new { Name = i.GetDisplayName(), Item = i })
							.DistinctBy(i => i.Name)
							.OrderBy(i => i.Name)
							.Select(i => new ProductItemViewModel(i.Item.Id, gearType, i.Item.GetImageName(), i.Name,
								i.Item.GetDescription(), i.Item.GetPurchaseUrl(), i.Item.GetBrandId(), i.Item.GetBrandName(), AddToMyGearCommand, PurchaseGearCommand)))
				};
			}

			return new List<ProductGroupViewModel>();
		}

		List<ProductGroupViewModel> CreateGroupViewModels()
		{
			var goods = Mvx.IoCProvider.Resolve<GearFamilyDataService>().GetAllGoodItemsForBrand(_brand);
			if (goods.Success && goods.Payload.Any())
			{
				var list = new List<ProductGroupViewModel>();
				// Items are grouped by gear type Id, and the first item's GearType object labels
				// the whole group.
				foreach (var group in goods.Payload.GroupBy(p => p.GearType.Id))
				{
					var gearType = group.First().GearType;
					var groupViewModel = new ProductGroupViewModel(gearType,
						group.Select(i => new { Name = i.GetDisplayName(), Item = i })
							.DistinctBy(i => i.Name)
							.OrderBy(i => i.Name)
							.Select(i => new ProductItemViewModel(i.Item.Id, gearType, i.Item.GetImageName(), i.Name,
								i.Item.GetDescription(), i.Item.GetPurchaseUrl(), i.Item.GetBrandId(), i.Item.GetBrandName(), AddToMyGearCommand, PurchaseGearCommand)));
					
					list.Add(groupViewModel);
				}
				return list;
			}

			return new List<ProductGroupViewModel>();
		}

		/// <summary>
		/// Each read of the property builds a new command. The filters created here hold only an
		/// Id, and that Id is all LoadGear reads from them. "Kayaks" maps to the Vessel type.
		/// </summary>
		public IMvxCommand FilterBrandsCommand => new MvxCommand(() =>
		{
			var items = new List<ActionSheetItem>
			{
				new ("All", false, () => SetFilter(null))
			};
			items.Add(new ActionSheetItem("Kayaks", false, () => SetFilter(new GearType { Id = (int)GearTypeEnum.Vessel })));
			items.Add(new ActionSheetItem("Lures", false, () => SetFilter(new GearType { Id = (int)GearTypeEnum.Lure })));
			items.Add(new ActionSheetItem("Rods", false, () => SetFilter(new GearType { Id = (int)GearTypeEnum.Rod })));
			items.Add(new ActionSheetItem("Reels", false, () => SetFilter(new GearType { Id = (int)GearTypeEnum.Reel })));
			items.Add(new ActionSheetItem("Lines", false, () => SetFilter(new GearType { Id = (int)GearTypeEnum.Line })));

			var actionSheet = new ActionSheetAction("Filter by Type", string.Empty, null, items.ToArray());
			LoggingService.LogEvent("Brand details filter opened");
			_actionSheetInteraction.Raise(actionSheet);
		});

		/// <summary>
		/// Null items are ignored. The event is logged before navigation, so it is recorded even
		/// when adding fails. _brand is assumed to have been set by Prepare.
		/// </summary>
		public IMvxAsyncCommand<ProductItemViewModel?> AddToMyGearCommand => new MvxAsyncCommand<ProductItemViewModel?>(async item =>
		{
			if (item == null) return;
		
			const string sourceLocation = "Browse";
			LoggingService.LogGearAddedEvent(serverId: item.ServerId,
				gearName: item.Name,
				gearType: $"{item.GearType}",
				brandId: _brand!.Id,
				brandName: _brand.Name,
				sourceLocation);

			try
			{
				// ServerId is cast to int for the adapter. Any exception is logged with the server
				// id and shown to the user as an error acknowledgement.
				await _addGearNavigationAdapter.AddGear((int)item.ServerId, GetType());
			}
			catch(Exception ex)
			{
				LoggingService.LogException(ex, $"Failed to add gear from brand browse (server id: {item.ServerId})");
				await ShowAcknowledgement("Error", "Failed to add gear.");
			}

		});

		/// <summary>
		/// The item is assumed non-null. A blank or missing purchase URL ends the command with no
		/// logging and no navigation.
		/// </summary>
		public IMvxCommand<ProductItemViewModel?> PurchaseGearCommand => new MvxCommand<ProductItemViewModel?>(item =>
		{
			var purchaseUrl = item!.PurchaseUrl;
			if (string.IsNullOrWhiteSpace(purchaseUrl))
			{
				return;
			}

			const string sourceLocation = "Browse";
			LoggingService.LogGearShopClickedEvent(serverId: item.ServerId,
				gearName: item.Name,
				itemUrl: purchaseUrl,
				gearType: $"{item.GearType}",
				brandId: _brand!.Id,
				brandName: _brand.Name,
				sourceLocation);
			
			// The URL is opened only after the shop-click event has been logged.
			InvokeWebUrl(purchaseUrl);
		});
	}
}
