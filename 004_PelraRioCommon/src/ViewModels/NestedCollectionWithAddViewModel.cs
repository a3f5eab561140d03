/*
 * Presents a double-wide grid cell with a group of items, a header image and a "See All" link, and
 * wraps each item with the command to run when it is tapped. The constructor stores the commands
 * first. It then wraps every item, giving items flagged as the add item the add command and all
 * others the ordinary tap command. Last, it starts loading the header image without awaiting it.
 * Once a path is set, a change notice for HasImageHeader lets the view check again whether the
 * file exists. AddItem appends to the same observable collection, so the view picks up new
 * entries.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.ListItems;
using MvvmCross;
using MvvmCross.ViewModels;
using Nito.AsyncEx;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;


namespace PelraRio.Common.ViewModels
{
	public class NestedCollectionWithAddViewModel<T> : MvxViewModel, IMixedGridItemViewModel where T : NestedItemViewModelBase
	{
		private string _headerImagePath;
		private string _seeAllText;
		private Color _seeAllTextColor;
		
		public ICommand SeeAllForGroupCommand { get; private set; }
		public bool CanNavigateToAll { get; private set; }
		public System.Collections.IEnumerable Items { get; private set; }
		public ICommand ItemTappedCommand { get; }
		private ICommand AddItemTappedCommand { get; }
		public bool DoubleWide => true;
		public bool AlertNewItems { get; private set; }
		/// <summary>
		/// Checked on every read, so the result follows the file on disk, not only whether a path
		/// was set.
		/// </summary>
		public bool HasImageHeader => !string.IsNullOrEmpty(HeaderImagePath) && File.Exists(HeaderImagePath);

		public NestedCollectionWithAddViewModel(
			string headerImageName,
			bool isHeaderUserImage,
			bool alertNewItems,
			IEnumerable<T> items,
			ICommand seeAllForGroupCommand,
			ICommand itemTappedCommand,
			ICommand addItemTappedCommand = null)
		{
			// The commands must be stored before Items is built below, because GetCommandForItem
			// reads them while each item is wrapped; otherwise every item would get a null
			// command.
			SeeAllForGroupCommand = seeAllForGroupCommand;
			ItemTappedCommand = itemTappedCommand;
			AddItemTappedCommand = addItemTappedCommand;
			Items = new MvxObservableCollection<NestedCollectionItemViewModel<T>>(items.Select(b => new NestedCollectionItemViewModel<T>(b, GetCommandForItem(b))));

			AlertNewItems = alertNewItems;
			SeeAllText = alertNewItems ? "(new!)" : "See All";
			SeeAllTextColor = alertNewItems ? Color.Red : Color.Black;
			// The link is usable when a see-all command was given, or when new items are flagged
			// even if that command is null.
			CanNavigateToAll = SeeAllForGroupCommand != null || alertNewItems;

			// Started without awaiting, so construction returns at once; the header shows up later
			// through the HasImageHeader change notice.
			LoadImage(headerImageName, isHeaderUserImage).Ignore();
		}

		private ICommand GetCommandForItem(T b)
		{
			if (b.IsAddItem)
			{
				return AddItemTappedCommand;
			}
			else
			{
				return ItemTappedCommand;
			}
		}

		public void AddItem(T item)
		{
			// Items is only set in the constructor, and always to this collection type, so the
			// cast matches it.
			var collection = Items as MvxObservableCollection<NestedCollectionItemViewModel<T>>;

			collection.Add(new NestedCollectionItemViewModel<T>(item, GetCommandForItem(item)));
		}

		private async Task LoadImage(string headerImageName, bool isUserImage)
		{
			if (isUserImage)
			{
				HeaderImagePath = FileManager.GetUserDataPath() + "/" + headerImageName;
			}
			else
			{
				var mediaService = Mvx.IoCProvider.Resolve<MediaService>();

				// The photo fetch is awaited first, so HeaderImagePath is only assigned after the
				// fetch has finished.
				await mediaService.GetAnglrPhotoData(headerImageName, ZaldevanMediaType.HubGroupHeaderImage);

				HeaderImagePath = FileManager.GetAnglrDataPath() + "/" + headerImageName;
			}

			// HasImageHeader is computed, so the SetProperty call on HeaderImagePath alone would
			// not tell the view that it changed.
			await RaisePropertyChanged(nameof(HasImageHeader));
		}

		public string SeeAllText
		{
			get { return _seeAllText; }
			set { SetProperty(ref _seeAllText, value); }
		}

        public Color SeeAllTextColor
        {
            get { return _seeAllTextColor; }
            set { SetProperty(ref _seeAllTextColor, value); }
        }

        public string HeaderImagePath
		{
			get { return _headerImagePath; }
			set { SetProperty(ref _headerImagePath, value); }
		}

	}

	/// <summary>
	/// Pairs one item with the command to run when its cell is tapped.
	/// </summary>
	public class NestedCollectionItemViewModel<T> : MvxViewModel
	{
		public T Item { get; private set; }
		public ICommand TappedCommand { get; set; }

		public NestedCollectionItemViewModel(T item, ICommand tappedCommand)
		{
			Item = item;
			TappedCommand = tappedCommand;
		}
	}
}
