using PelraRio.Domain.Gear;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed for a ViewModel to navigate to the BrandDetails View
    /// </summary>
    public class BrandDetailsBundle
    {
        /// <summary>
        /// Refer to <see cref="Brand"/>
        /// </summary>
        public Brand Brand { get; private set; }

        /// <summary>
        /// Refer to <see cref="GearType"/>
        /// </summary>
        public GearType Filter { get; private set; }

        /// <summary>
        /// Filter narrows what the brand details screen shows to one gear type.
        /// </summary>
        public BrandDetailsBundle(Brand brand, GearType filter = null)
        {
            Brand = brand;
            Filter = filter;
        }
    }
}
