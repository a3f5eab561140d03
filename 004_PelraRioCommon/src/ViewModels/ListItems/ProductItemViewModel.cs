/*
 * Presents one catalog product with its brand, purchase link and two commands supplied by the
 * caller. Whether it can be purchased comes from the URL, and whether it can be added comes from
 * the gear type. The constructor starts a background task that fetches the thumbnail through
 * MediaService. The task then points ImagePath at a file under the app data folder and raises its
 * change.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using PelraRio.Common.Services.Media;
using PelraRio.Domain.Gear;
using MvvmCross;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ListItems
{
    public class ProductItemViewModel: MvxViewModel
    {
        public long ServerId { get; private set; }
        public GearType GearType { get; private set; }
        public string ImagePath { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string PurchaseUrl { get; private set; }
        public string BrandName { get; private set; }
        public long BrandId { get; private set; }

        public ICommand AddToGearCommand { get; private set; }
        public ICommand PurchaseCommand { get; private set; }

        /// <summary>
        /// True only when PurchaseUrl has non-whitespace text; null or "  " gives false.
        /// </summary>
        public bool CanBePurchased => !string.IsNullOrWhiteSpace(PurchaseUrl);

        public bool CanBeAdded
        {
            get
            {
                // GearType.Id is cast to the shared enum. Rod, reel, line and bait return true;
                // every other id returns false, including one with no matching enum member.
                return (JalvoTro.Shared.Enums.GearType)GearType.Id switch
                {
                    JalvoTro.Shared.Enums.GearType.Rod => true,
                    JalvoTro.Shared.Enums.GearType.Reel => true,
                    JalvoTro.Shared.Enums.GearType.Line => true,
                    JalvoTro.Shared.Enums.GearType.Bait => true,
                    _ => false,
                };
            }
        }

        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();

        public ProductItemViewModel(
            long serverId, 
            GearType gearType, 
            string imageName, 
            string name, 
            string description, 
            string purchaseUrl,
            long brandId,
            string brandName,
             ICommand addToGearCommand, 
             ICommand purchaseCommand)
        {
            ServerId = serverId;
            GearType = gearType;
            Name = name;
            Description = description;
            AddToGearCommand = addToGearCommand;
            PurchaseCommand = purchaseCommand;
            PurchaseUrl = purchaseUrl;
            BrandId = brandId;
            BrandName = brandName;
            // The task is not awaited or stored, so ImagePath stays null until the task reaches
            // its end. The path is then built from imageName regardless of what the fetch
            // returned.
            Task.Run(async () =>
            {
                await _mediaService.GetAnglrPhotoData(imageName, JalvoTro.Shared.Enums.ZaldevanMediaType.Thumb, CancellationToken.None);
                var dataPath = FileManager.GetAnglrDataPath();
                 
                ImagePath = dataPath+"/"+imageName;
                await RaisePropertyChanged(nameof(ImagePath));
            });
        }
    }
}
