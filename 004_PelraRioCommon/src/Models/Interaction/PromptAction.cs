/*
 * Request for a prompt with a title, message, two button labels, an optional third label and a
 * callback that takes a string.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PelraRio.Common.Models.Interaction
{
    public class PromptAction
    {
        public string Title { get; private set; }

        public string Message { get; private set; }

        public string PrimaryActionText { get; private set; }

        public string SecondaryActionText { get; private set; }

        /// <summary>
        /// The nullable annotation marks the only label that may be absent.
        /// </summary>
        public string? TernaryActionText { get; private set; }

        public Action<string> Callback { get; private set; }

        /// <summary>
        /// The third label is optional and defaults to null, so a two-button prompt needs only the
        /// first five arguments.
        /// </summary>
        public PromptAction(string title, string message, string primaryActionText, string secondaryActionText, Action<string> callback, string? ternaryActionText = default(string))
        {
            Title = title;
            Message = message;
            PrimaryActionText = primaryActionText;
            SecondaryActionText = secondaryActionText;
            Callback = callback;
            TernaryActionText = ternaryActionText;
        }

        /// <summary>
        /// Each button value carries a Display attribute whose Name holds its label text.
        /// </summary>
        public enum Button
        {
            [Display(Name = "Yes")] Yes,
            [Display(Name = "No")] No,
            [Display(Name = "Cancel")] Cancel,
            [Display(Name = "Edit")] Edit,
            [Display(Name = "Delete")] Delete,
            [Display(Name = "Gallery")] Gallery,
            [Display(Name = "Camera")] Camera,
        }
    }
}
