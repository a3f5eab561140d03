/*
 * Holds the header image resource, title, content, button text and button command for an
 * empty-state view; every property goes through SetProperty, so bindings see changes made after
 * construction.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Input;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels {
	[Obsolete("Use EmptyProfileStateViewModel instead")]
	public class EmptyStateViewModel : MvxViewModel {
		private ICommand _buttonCommand;
		private string _headerImageResource;
        private string _title;
		private string _content;
		private string _buttonText;

		/// <summary>
		/// Assigns through the property setters rather than the fields, so each value passes
		/// through SetProperty.
		/// </summary>
		public EmptyStateViewModel(string headerImageResource, string title, string content, string buttonText, ICommand buttonCommand) {
			HeaderImageResource = headerImageResource;
			Title = title;
			Content = content;
			ButtonText = buttonText;
			ButtonCommand = buttonCommand;
		}

        public ICommand ButtonCommand {
			get => _buttonCommand;
			set => SetProperty(ref _buttonCommand, value);
		}

        public string HeaderImageResource {
			get => _headerImageResource;
			set => SetProperty(ref _headerImageResource, value);
		}

		public string Title {
			get => _title;
			set => SetProperty(ref _title, value);
		}

        public string Content {
			get => _content;
			set => SetProperty(ref _content, value);
		}

		public string ButtonText {
			get => _buttonText;
			set => SetProperty(ref _buttonText, value);
		}
	}
}
