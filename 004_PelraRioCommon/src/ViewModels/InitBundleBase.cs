/*
 * Serializes any bundle subclass, with its public properties, to a JSON string.
 */
using Newtonsoft.Json;

namespace PelraRio.Common.ViewModels {
	public class InitBundleBase {
		public string Serialize() => JsonConvert.SerializeObject(this);
	}
}
