/*
 * Base for web view screens: a subclass raises LoadUrlInteraction so the bound view loads a URL,
 * and PreviewUrl is an empty hook it may override.
 */
using PelraRio.Common.Models.Interaction;
using MvvmCross.ViewModels;
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels {
	public class EmbeddedWebViewBaseViewModel : ViewModelBase {
		public IMvxInteraction<LoadUrlInteraction> LoadUrlInteraction => _loadUrlInteraction;

		protected readonly MvxInteraction<LoadUrlInteraction> _loadUrlInteraction = new MvxInteraction<LoadUrlInteraction>();

		public virtual void PreviewUrl(string urlString) { }
	}
}
