/*
 * Turns a JSON string from InitBundleBase.Serialize back into the requested bundle type.
 */
using Newtonsoft.Json;

namespace PelraRio.Common.ViewModels {
	public static class InitBundleExtension {
		public static T ToBundle<T>(this string bundleString) where T : InitBundleBase => JsonConvert.DeserializeObject<T>(bundleString);
	}
}
