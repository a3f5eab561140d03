/*
 * One option in an action sheet: its label, whether it is flagged destructive, and its callback,
 * all fixed at construction.
 */
using System;

namespace PelraRio.Common.Models.Interaction
{
    public class ActionSheetItem
    {
        public string Name { get; private set; }
        public bool IsDestructive { get; private set; }
        public Action Callback { get; private set; }

        public ActionSheetItem(string name, bool isDestructive, Action callback)
        {
            Name = name;
            IsDestructive = isDestructive;
            Callback = callback;
        }
    }
}
