/*
 * Describes an action sheet: title, message, a cancel handler and the selectable items, which the
 * constructor takes as params so callers can list them inline; passing none gives an empty array.
 */
using System;

namespace PelraRio.Common.Models.Interaction
{
    public class ActionSheetAction
    {
        public string Title { get; private set; }

        public string Message { get; private set; }

        public ActionSheetItem[] ActionItems { get; private set; }

        public Action OnCancelled { get; private set; }

        public ActionSheetAction(string title, string message, Action onCancelled, params ActionSheetItem[] actionItems)
        {
            Title = title;
            Message = message;
            OnCancelled = onCancelled;
            ActionItems = actionItems;
        }
    }
}
