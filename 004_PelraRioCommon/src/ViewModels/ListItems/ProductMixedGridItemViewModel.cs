/*
 * Extends the base grid item with a server id and a Type, both fixed at construction. Name, width
 * flag and image loading pass straight to the base constructor.
 */
using System;
using PelraRio.Common.Models.Enums;

namespace PelraRio.Common.ViewModels.ListItems
{
    public class ProductMixedGridItemViewModel: BaseMixedGridItemViewModel
    {
        public long ServerId { get; private set; }
        public Type ItemType { get; private set; }

        public ProductMixedGridItemViewModel(string name, bool doubleWide, string imagePath, ImageUrlType imageUrlType, Type itemType, long serverId) : base(name, doubleWide, imagePath, imageUrlType)
        {
            ServerId = serverId;
            ItemType = itemType;
        }
    }
}
