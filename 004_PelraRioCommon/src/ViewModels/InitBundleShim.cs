/*
 * Carries a serialized bundle through MvvmCross as one string under the "Json" data key.
 */
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels {
	public class InitBundleShim : MvxBundle {
		public string Json {
			get => Data["Json"];
			set => Data["Json"] = value;
		}
	}
}
