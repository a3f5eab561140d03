#pragma warning disable 1591

namespace LorveNex.Droid
{
	public partial class Resource
	{
	}

	public partial class Resource
	{
        public partial class Drawable
        {
			static Drawable()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable()
			{
			}
        }
	}
}
#pragma warning restore 1591
