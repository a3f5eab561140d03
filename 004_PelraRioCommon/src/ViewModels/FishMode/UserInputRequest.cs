/*
 * Carries a prompt's title, message and placeholder, which are fixed at construction, plus a
 * settable Callback that takes the entered value of type T.
 */
using System;
namespace PelraRio.Common.ViewModels.FishMode
{
	public class UserInputRequest<T>
	{
		public UserInputRequest(string title, string message, string placeholder)
		{
			Title = title;
			Message = message;
			Placeholder = placeholder;
		}

		public Action<T> Callback { get; set; }
		public string Title { get; private set; }
		public string Message { get; private set; }
		public string Placeholder { get; private set; }
	}
}
