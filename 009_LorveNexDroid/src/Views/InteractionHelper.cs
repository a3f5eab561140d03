/*
 * Shows text-input and date/time dialogs and connects MvvmCross interactions to callbacks. The two
 * MvxInteractionHelper classes subscribe to an interaction's Requested event and forward each
 * request, with or without a value, to an action given at construction. GetInputFromUser turns a
 * TextInputAction into a native input type and key filter, builds an EditText dialog, and reports
 * the entered text or a cancel. GetDateAndOrTime awaits a date picker, a time picker or both in
 * turn, each through a TaskCompletionSource, and passes the result or null to the action's
 * callback.
 */
using System;
using System.Threading.Tasks;
using PelraRio.Common.Models.Interaction;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using LorveNex.Droid.Extensions;
using MvvmCross.Base;
using MvvmCross.ViewModels;
using MvxInputType = PelraRio.Common.Models.Interaction.TextInputType;
using TaskCompletionSource = System.Threading.Tasks.TaskCompletionSource<System.DateTime>;

namespace LorveNex.Droid.Views
{
    public class MvxInteractionHelper<T> : InteractionHelper
    {
        private IMvxInteraction<T> _interaction;
        private Action<T> _interactionRequestedAction;

        public IMvxInteraction<T> Interaction
        {
            get => _interaction;
            set
            {
                // Setting null detaches the handler from the held interaction; setting a value
                // while none is held attaches it.
                if (_interaction != null && value == null) // Checking for modifying the interaction
                {
                    _interaction.Requested -= HandleInteractionRequested;
                    _interaction = value;
                }

                if (_interaction == null && value != null) // Checking for modifying the interaction
                {
                    _interaction = value;
                    _interaction.Requested += HandleInteractionRequested;
                }
            }
        }

        public MvxInteractionHelper(IMvxInteraction<T> interaction, Action<T> onInteractionRequested)
        {
            // Goes through the property setter so the Requested subscription is made; a null
            // interaction leaves the helper unsubscribed.
            Interaction = interaction;
            _interactionRequestedAction = onInteractionRequested;
        }

        private void HandleInteractionRequested(object s, MvxValueEventArgs<T> e)
        {
            // onInteractionRequested must be non-null, since it is invoked without a check.
            _interactionRequestedAction.Invoke(e.Value);
        }
    }

    public class MvxInteractionHelper : InteractionHelper
    {
        private IMvxInteraction _interaction;
        private Action _interactionRequestedAction;

        public IMvxInteraction Interaction
        {
            get => _interaction;
            set
            {
                if (_interaction != null && value == null) // Checking for modifying the interaction
                {
                    _interaction.Requested -= HandleInteractionRequested;
                    _interaction = value;
                }

                if (_interaction == null && value != null) // Checking for modifying the interaction
                {
                    _interaction = value;
                    _interaction.Requested += HandleInteractionRequested;
                }
            }
        }

        public MvxInteractionHelper(IMvxInteraction interaction, Action onInteractionRequested)
        {
            Interaction = interaction;
            _interactionRequestedAction = onInteractionRequested;
        }

        private void HandleInteractionRequested(object s, EventArgs e)
        {
            // onInteractionRequested must be non-null, since it is invoked without a check.
            _interactionRequestedAction.Invoke();
        }
    }

    public abstract class InteractionHelper
    {
        /// <summary>
        /// Derives the native input type from the action. Decimal also limits typed keys to digits
        /// and '.'. AllCaps adds TextFlagCapCharacters on top of the mapped type.
        /// </summary>
        public static void GetInputFromUser(Activity activity, Context context, TextInputAction inputAction)
        {
            var keyboardType = inputAction.InputType.ToNativeInputType();
            var keyListener = inputAction.InputType == MvxInputType.Decimal ? DigitsKeyListener.GetInstance("0123456789.") : null;

            if (inputAction.TextFormat == TextFormat.AllCaps)
            {
                keyboardType |= InputTypes.TextFlagCapCharacters;
            }

            GetInputFromUser(activity, context, inputAction.Title, inputAction.Message, inputAction.Placeholder, inputAction.PrefilledText, inputAction.ConfirmButtonText, keyboardType, inputAction.Callback, inputAction.Cancelled, textFormat: inputAction.TextFormat, keyListener: keyListener);
        }

        public static void GetInputFromUser(Activity activity, Context context, string title, string message,
            string placeholder, string prefilledText, string confirmButtonText, InputTypes keyboardType, Action<string> completionAction, Action cancelAction, TextFormat textFormat = TextFormat.Normal, IKeyListener keyListener = null)
        {
            // A null context falls back to the activity's application context, which needs a
            // non-null activity; the method returns quietly only when no context results.
            context = context ?? activity.ApplicationContext;

            if (context == null)
                return;

            var alert = new AlertDialog.Builder(context, Resource.Style.LorveNexAlertDialogTheme);
            alert.SetTitle(title);
            alert.SetMessage(message);

            var input = new EditText(context);

            // Prefilled text wins over the placeholder; the hint is set only when the prefilled
            // text is blank.
            if (!string.IsNullOrWhiteSpace(prefilledText))
            {
                input.Text = prefilledText;
            }
            else
            {
                input.Hint = placeholder;
            }

            // The watcher uppercases whatever reaches the field, pasted text included, while the
            // cap flag only asks the keyboard for capitals.
            if (textFormat == TextFormat.AllCaps)
            {
                input.AddTextChangedListener(new AllCapsTextWatcher());
            }

            input.InputType = keyboardType;

            // A key listener assigned here takes over key filtering; the DigitsKeyListener used
            // for Decimal accepts only digits and '.'.
            if (keyListener != null)
                input.KeyListener = keyListener;

            alert.SetView(input);

            alert.SetPositiveButton(confirmButtonText, (s, e) =>
            {
                // The keyboard is hidden before the callback reads input.Text, so the soft input
                // closes together with the dialog.
                HideKeyboard(activity, input);
                completionAction?.Invoke(input.Text);
            });

            alert.SetNegativeButton("CANCEL", (s, e) =>
            {
                HideKeyboard(activity, input);
                cancelAction?.Invoke();
            });

            // The field is focused and the keyboard forced open before the dialog shows, so the
            // user can type at once.
            ShowKeyboard(activity, input);

            // The dialog is not cancelable only by default. Back or an outside tap closes it
            // and calls cancelAction.
            var dialog = alert.Show();
            // Subscribed after Show, which returns the created dialog; the cancel path hides the
            // keyboard and calls cancelAction as the CANCEL button does.
            dialog.CancelEvent += (s, e) =>
            {
                HideKeyboard(activity, input);
                cancelAction?.Invoke();
            };
        }

        /// <summary>
        /// The date step, if flagged, runs first and its result feeds the time step. With both
        /// flags, the time picker opens on the chosen date and the final value combines both.
        /// </summary>
        public static async Task GetDateAndOrTime(Context context, DateTimeAction action)
        {
            var datetime = action.DefaultDateTime;

            try
            {
                if (action.DateOrTime.HasFlag(DateOrTime.Date))
                {
                    TaskCompletionSource dateSetTcs = new(); // Capture the datetime object. EventArgs is there, just not needed and datetime comes from outer scope
                    // Android picker months are zero-based, hence Month - 1 going in and
                    // args.Month + 1 coming out; a picker month of 2 becomes month 3. The hour,
                    // minute and second of datetime carry over unchanged.
                    var eventHandler = new EventHandler<DatePickerDialog.DateSetEventArgs>((sender, args) => dateSetTcs.TrySetResult(new DateTime(args.Year, args.Month + 1, args.DayOfMonth, datetime.Hour, datetime.Minute, datetime.Second)));
                    var datePicker = new DatePickerDialog(context, eventHandler, datetime.Year, datetime.Month - 1, datetime.Day);
                    // DismissEvent also fires after a date is set, but TrySetResult has already
                    // completed the task, so TrySetCanceled does nothing. A dismiss without a
                    // selection cancels the task and makes the await throw.
                    datePicker.DismissEvent += (sender, args) => dateSetTcs.TrySetCanceled();
                    datePicker.Show();
                    datetime = await dateSetTcs.Task;
                }

                if (action.DateOrTime.HasFlag(DateOrTime.Time))
                {
                    TaskCompletionSource timeSetTcs = new(); // Capture the datetime object. EventArgs is there, just not needed and datetime comes from outer scope
                    // Seconds are reset to 0 because the time picker offers only hours and
                    // minutes.
                    var eventHandler = new EventHandler<TimePickerDialog.TimeSetEventArgs>((sender, args) => timeSetTcs.TrySetResult(new DateTime(datetime.Year, datetime.Month, datetime.Day, args.HourOfDay, args.Minute, 0)));
                    // false selects the 12-hour picker layout.
                    var timePicker = new TimePickerDialog(context, eventHandler, datetime.Hour, datetime.Minute, false);
                    timePicker.DismissEvent += (sender, args) => timeSetTcs.TrySetCanceled();
                    timePicker.Show();
                    datetime = await timeSetTcs.Task;
                }
            }
            catch (OperationCanceledException) // Thrown when a picker is dismissed without a selection
            {
                // A cancel at either step discards any date already chosen and reports null.
                action.Callback?.Invoke(null);
                return;
            }

            // With neither flag set, the default value is passed back unchanged.
            action.Callback?.Invoke(datetime);
        }

        private static void ShowKeyboard(Activity activity, EditText userInput)
        {
            userInput.RequestFocus();

            var imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.None);
        }

        private static void HideKeyboard(Activity activity, EditText userInput)
        {
            var imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            // Uses the EditText's window token, so the keyboard is closed for the dialog window
            // that holds the field.
            imm.HideSoftInputFromWindow(userInput.WindowToken, HideSoftInputFlags.None);
        }

        private class AllCapsTextWatcher : Java.Lang.Object, ITextWatcher
        {
            public void AfterTextChanged(IEditable s)
            {
                var upper = s.ToString().ToUpperInvariant();

                // Replace calls AfterTextChanged again, and that second pass finds the text
                // already uppercase and stops. For example, "ab1" is replaced once with "AB1".
                if (upper != s.ToString())
                { 
                    s.Replace(0, s.Length(), upper);
                }
            }

            public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
            {
            }

            public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
            {
            }
        }
    }
}
