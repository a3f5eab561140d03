/*
 * Double-wide grid entry with a header image, a "See All" or "(new!)" label and item view models
 * of T that share one tap command. The header path is set asynchronously after construction and
 * HasImageHeader is raised again then. The view therefore shows the image only once the path is
 * set and the file exists.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.ListItems;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using System.Windows.Input;
using Nito.AsyncEx;

namespace PelraRio.Common.ViewModels {
    public class NestedCollectionViewModel<T> : MvxViewModel, IMixedGridItemViewModel {

		public ICommand SeeAllForGroupCommand { get; private set; }

		public bool CanNavigateToAll { get; private set; }

		public IEnumerable<NestedCollectionItemViewModel<T>> Items { get; protected set; }

		public bool DoubleWide { get => true; }

		public bool AlertNewItems { get; private set; }

		public bool HasImageHeader { get => !string.IsNullOrEmpty(HeaderImagePath) && File.Exists(HeaderImagePath); }

		public ICommand ItemTappedCommand {
			get => _itemTappedCommand;
			// Reassigning the command pushes it to every existing item; during construction Items
			// is still null, so items get the command through their constructors.
			protected set {
				_itemTappedCommand = value;
				
				if(Items == null)
					return;
				foreach(var item in Items) {
					item.TappedCommand = _itemTappedCommand;
				}
			}
		}

		public NestedCollectionViewModel(string headerImageName, bool isHeaderUserImage, bool alertNewItems, IEnumerable<T> items, ICommand seeAllForGroupCommand, ICommand itemTappedCommand) {
			
			SeeAllForGroupCommand = seeAllForGroupCommand;
			ItemTappedCommand = itemTappedCommand;
			// Built after ItemTappedCommand is assigned so every item is created with that
			// command.
			Items = new MvxObservableCollection<NestedCollectionItemViewModel<T>>(items.SafeToArray().Select(b => new NestedCollectionItemViewModel<T>(b, ItemTappedCommand)));
			AlertNewItems = alertNewItems;
			SeeAllText = alertNewItems ? "(new!)" : "See All";
			SeeAllTextColor = alertNewItems ? "#ff0000".ToColor() : "#000000".ToColor();
			// Navigation to all is enabled by a group command or by flagged new items, even with a
			// null command.
			CanNavigateToAll = SeeAllForGroupCommand != null || alertNewItems;
			// Started without awaiting; Ignore drops its result, so a failed image load does not
			// reach the constructor.
			LoadImage(headerImageName, isHeaderUserImage).Ignore();
		}

		public void AddItem(T item) {
			// Relies on Items still holding the MvxObservableCollection made by the constructor,
			// so the view receives the addition.
			var collection = Items as MvxObservableCollection<NestedCollectionItemViewModel<T>>;
			collection.Add(new NestedCollectionItemViewModel<T>(item, ItemTappedCommand));
		}

		/// <summary>
		/// User images are taken straight from the user data folder; others are first fetched as
		/// thumbnails through MediaService, then read from the GetAnglrDataPath folder.
		/// </summary>
		async Task LoadImage(string headerImageName, bool isUserImage) {
			if(isUserImage) {
				HeaderImagePath = FileManager.GetUserDataPath() + "/" + headerImageName;
			} else {
				var mediaService = Mvx.IoCProvider.Resolve<MediaService>();
				await mediaService.GetAnglrPhotoData(headerImageName, ZaldevanMediaType.Thumbnail);
				HeaderImagePath = FileManager.GetAnglrDataPath() + "/" + headerImageName;
			}
			await RaisePropertyChanged(nameof(HasImageHeader));
		}

		private string _seeAllText;
		public string SeeAllText {
			get => _seeAllText;
			set => SetProperty(ref _seeAllText, value);
		}

		private Color _seeAllTextColor;
		public Color SeeAllTextColor {
			get => _seeAllTextColor;
			set => SetProperty(ref _seeAllTextColor, value);
		}

		private string _headerImagePath;
		public string HeaderImagePath {
			get => _headerImagePath;
			set => SetProperty(ref _headerImagePath, value);
		}

		private ICommand _itemTappedCommand;
	}
}
