#pragma warning disable 1591

namespace LorveNex.Droid
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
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
