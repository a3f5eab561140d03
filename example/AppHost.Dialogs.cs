using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace LorveNex.Example
{
    /// <summary>
    /// The windows the head's own code shows over its screens, as the Android stand-in keeps them: dialogs (messages,
    /// prompts, input fields, date and time pickers, the progress spinner, bottom sheets) and toasts; and what it opens
    /// outside the app (a browser's address). The user answers a dialog through its own buttons, list items and fields.
    /// </summary>
    public sealed partial class AppHost
    {
        readonly HashSet<Dialog> _reported = new HashSet<Dialog>();

        /// <summary>
        /// The dialogs on screen, oldest first: those of an activity on screen (or of no activity), less the dialog of a
        /// dialog fragment the presenter shows as a screen of its own.
        /// </summary>
        public IReadOnlyList<Dialog> Dialogs
        {
            get
            {
                var screens = Presenter.ShownViews.Select(s => (s.View as DialogFragment)?.Dialog).Where(d => d != null).ToList();
                var activities = Visible.Select(s => s.View).OfType<Activity>().ToList();
                return Dialog.Showing.Where(d => !screens.Contains(d) && (!(d.Context is Activity activity) || activities.Contains(activity))).ToList();
            }
        }

        /// <summary>How many dialogs on screen wait for the user (all but the progress spinner).</summary>
        int Asking => Dialogs.Count(d => !(d is ProgressDialog));

        /// <summary>The progress spinner is on screen: the app is busy.</summary>
        bool Busy => Dialogs.Any(d => d is ProgressDialog);

        /// <summary>A dialog or toast that shows or goes changes the screen; a toast and an opened address are told under the command.</summary>
        void WatchDialogs()
        {
            Dialog.ShowingChanged += (s, e) => Interlocked.Increment(ref _changes);
            Toast.ShowingChanged += (s, e) =>
            {
                if (Toast.Showing.Contains(s))
                    lock (_notices)
                        _notices.Add("toast: " + ToastText((Toast)s));
                Interlocked.Increment(ref _changes);
            };
            Context.ActivityStarted += (s, intent) =>
            {
                lock (_notices)
                    _notices.Add(intent.Action == Intent.ActionView && intent.Data != null ? $"opens in the browser: {intent.DataString}" : $"Android starts {intent.Action}");
                Interlocked.Increment(ref _changes);
            };
        }

        /// <summary>The dialogs on screen not told yet (a dialog shown again is told again).</summary>
        IEnumerable<Dialog> NewDialogs()
        {
            var dialogs = Dialogs;
            lock (_reported)
            {
                _reported.IntersectWith(dialogs);
                return dialogs.Where(_reported.Add).ToList();
            }
        }

        /// <summary>The dialogs, numbered as on screen (the newest is answered).</summary>
        string DialogsShown(IEnumerable<Dialog> dialogs)
        {
            var text = new StringBuilder();
            var all = Dialogs.ToList();
            foreach (var dialog in dialogs)
                text.AppendLine($"dialog {all.IndexOf(dialog) + 1}: {Shown(dialog)}");
            return text.ToString();
        }

        /// <summary>What is on top of the screens: the dialogs, then the toasts on show.</summary>
        string OnTop()
            => DialogsShown(Dialogs) + string.Concat(Toast.Showing.Select(t => $"toast: {ToastText(t)}\n"));

        static string ToastText(Toast toast) => toast.Text ?? string.Join(" ", Texts(toast.View));

        /// <summary>A dialog in one line: title, message, its view (field, picker, or texts with numbered items), buttons.</summary>
        static string Shown(Dialog dialog)
        {
            var alert = dialog as AlertDialog;
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(alert?.Title))
                parts.Add($"\"{alert.Title}\"");
            if (!string.IsNullOrEmpty(alert?.Message))
                parts.Add(alert.Message);
            var view = alert?.View ?? dialog.ContentView;
            var items = 0;
            foreach (var shown in Descendants(view))
                switch (shown)
                {
                    case EditText field:
                        parts.Add($"text field \"{field.Text}\"" + (string.IsNullOrEmpty(field.Hint) ? string.Empty : $" ({field.Hint})")); break;
                    case DatePicker date:
                        parts.Add($"date {new DateTime(date.Year, date.Month + 1, date.DayOfMonth):yyyy-MM-dd}"); break;
                    case TimePicker time:
                        parts.Add($"time {time.Hour:D2}:{time.Minute:D2}"); break;
                    case TextView item when item.HasOnClickListeners:
                        parts.Add($"[{++items}] {item.Text}"); break;
                    case TextView label when !string.IsNullOrEmpty(label.Text):
                        parts.Add(label.Text); break;
                }
            var buttons = ButtonsOf(alert).Select(b => $"[{b.Text}]").ToList();
            parts.Add(buttons.Count > 0 ? string.Join(" ", buttons) : dialog is ProgressDialog ? "(spinner)" : string.Empty);
            return string.Join(" ", parts.Where(p => p.Length > 0));
        }

        static IEnumerable<Button> ButtonsOf(AlertDialog dialog)
            => dialog == null ? Enumerable.Empty<Button>()
                : new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral }.Select(b => dialog.GetButton((int)b)).Where(b => b != null);

        /// <summary>
        /// Answers the newest dialog as the user does: nothing is the back key (a dialog that takes no cancel stays); a
        /// button's text taps that button; n taps item n of its list; else the text goes into its field (typed) or picker
        /// (a date yyyy-mm-dd, a time hh:mm) and its positive button is tapped.
        /// </summary>
        public async Task Answer(string text)
        {
            var dialog = Dialogs.LastOrDefault() ?? throw new InvalidOperationException("no dialog is open");
            var alert = dialog as AlertDialog;
            var view = Descendants(alert?.View ?? dialog.ContentView).ToList();
            var items = view.Where(v => v.HasOnClickListeners).ToList();
            if (string.IsNullOrEmpty(text))
            {
                dialog.OnBackPressed();
                if (dialog.IsShowing)
                    throw new InvalidOperationException("the dialog stays (it takes no cancel): answer with one of its buttons");
            }
            else if (ButtonsOf(alert).FirstOrDefault(b => string.Equals(b.Text, text, StringComparison.OrdinalIgnoreCase)) is Button button)
                button.PerformClick();
            else if (int.TryParse(text, out var n) && items.Count > 0)
                (n >= 1 && n <= items.Count ? items[n - 1] : throw new InvalidOperationException($"the dialog has no item {n}")).PerformClick();
            else if (alert?.GetButton((int)DialogButtonType.Positive) is Button positive && view.FirstOrDefault(v => v is EditText || v is DatePicker || v is TimePicker) is View input)
            {
                switch (input)
                {
                    case EditText field:
                        TypeKeys(field, text); break;
                    case DatePicker date:
                        var day = DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        date.UpdateDate(day.Year, day.Month - 1, day.Day); break;
                    case TimePicker time:
                        var clock = TimeSpan.ParseExact(text, new[] { @"h\:mm", @"hh\:mm" }, CultureInfo.InvariantCulture);
                        time.Hour = clock.Hours;
                        time.Minute = clock.Minutes; break;
                }
                positive.PerformClick();
            }
            else
                throw new InvalidOperationException($"the dialog has no button \"{text}\"");
            await Settle(null);
        }

        /// <summary>
        /// The keyboard: the user clears the field and types the keys; those the field takes go in, as its key listener (a
        /// digits one, or the one a number input type brings) lets them through.
        /// </summary>
        static void TypeKeys(EditText field, string keys)
        {
            var number = (field.InputType & InputTypes.ClassPhone) == InputTypes.ClassNumber;
            var accepted = (field.KeyListener as DigitsKeyListener)?.Accepted
                ?? (number ? "0123456789" + (field.InputType.HasFlag(InputTypes.NumberFlagDecimal) ? "." : string.Empty) : null);
            field.Text = accepted == null ? keys : string.Concat(keys.Where(c => accepted.IndexOf(c) >= 0));
        }

        /// <summary>The back key goes to the newest dialog first (one that takes no cancel stays); false when none is open.</summary>
        bool BackFromDialog()
        {
            var dialog = Dialogs.LastOrDefault();
            dialog?.OnBackPressed();
            return dialog != null;
        }
    }
}
