using System;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels;
using Xamarin.Forms;

namespace PelraRio.Forms.Views
{
    /// <summary>
    /// A Forms page that a native fragment or activity hosts: the host hands it the view model and
    /// listens for the prompts the page asks it to show.
    /// </summary>
    public interface IAnglrContentPage
    {
        ViewModelBase ViewModel { get; set; }

        event Action<PromptAction> ExecutePrompt;
    }

    /// <summary>
    /// Page shown inside a native host. Its binding context is its view model.
    /// </summary>
    public class EmbeddedContentPage : ContentPage, IAnglrContentPage
    {
        public ViewModelBase ViewModel
        {
            get => BindingContext as ViewModelBase;
            set => BindingContext = value;
        }

        public event Action<PromptAction> ExecutePrompt;
    }
}
