/*
 * Request for a text input dialog: display text and input options are fixed at construction, while
 * Callback and Cancelled must be assigned afterwards, since the constructor does not take them.
 */
using System;

namespace PelraRio.Common.Models.Interaction
{
    public class TextInputAction
    {
        public string Title { get; }
        public string Message { get; }
        public string Placeholder { get; }
        public string PrefilledText { get; }
        public Action<string> Callback { get; set; }
        public Action Cancelled { get; set; }
        public TextInputType InputType { get; }
        public TextFormat TextFormat { get; }
        public string ConfirmButtonText { get; }
        
        /// <summary>
        /// Unless given, the input type is Text, the prefilled text is null, the format is Normal
        /// and the confirm button reads Save.
        /// </summary>
        public TextInputAction(string title, string message, string placeholder, TextInputType inputType = TextInputType.Text, string prefilledText = null, TextFormat textFormat = TextFormat.Normal, string confirmButtonText = "Save")
        {
            Title = title;
            Message = message;
            Placeholder = placeholder;
            InputType = inputType;
            PrefilledText = prefilledText;
            TextFormat = textFormat;
            ConfirmButtonText = confirmButtonText;
        }
    }
}
