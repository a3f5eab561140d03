// Stand-in for Xamarin.CommunityToolkit (behaviors): the validation behaviors the pages attach to their
// entries, validating the entry's text for real, and the stopped-typing behavior, which only keeps its
// settings. A behavior takes the binding context of the view it is attached to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Behaviors
{
    [Flags]
    public enum ValidationFlags
    {
        None = 0,
        ValidateOnAttaching = 1,
        ValidateOnFocusing = 2,
        ValidateOnUnfocusing = 4,
        ValidateOnValueChanging = 8
    }

    [Flags]
    public enum TextDecorationFlags
    {
        None = 0,
        Trim = 1
    }

    /// <summary>
    /// Only two kinds are defined here; the toolkit's CharacterType also has kinds such as Digit,
    /// Letter, Whitespace and Any.
    /// </summary>
    public enum CharacterType
    {
        LowercaseLetter,
        UppercaseLetter
    }

    public abstract class BaseBehavior<TView> : Behavior<TView> where TView : VisualElement
    {
        protected TView View { get; private set; }

        protected override void OnAttachedTo(TView bindable)
        {
            base.OnAttachedTo(bindable);
            View = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;
            bindable.PropertyChanged += OnViewPropertyChanged;
        }

        protected override void OnDetachingFrom(TView bindable)
        {
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            bindable.PropertyChanged -= OnViewPropertyChanged;
            View = null;
            base.OnDetachingFrom(bindable);
        }

        void OnViewBindingContextChanged(object sender, EventArgs e) => BindingContext = View?.BindingContext;

        protected virtual void OnViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
    }

    /// <summary>
    /// Only flips IsValid and IsNotValid, and it validates synchronously. The toolkit's
    /// ValidationBehavior validates asynchronously and also applies ValidStyle or InvalidStyle to
    /// the view.
    /// </summary>
    public abstract class ValidationBehavior : BaseBehavior<VisualElement>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(ValidationBehavior), true,
                propertyChanged: (b, o, n) => ((ValidationBehavior)b).IsNotValid = !(bool)n);

        public static readonly BindableProperty IsNotValidProperty =
            BindableProperty.Create(nameof(IsNotValid), typeof(bool), typeof(ValidationBehavior), false);

        /// <summary>
        /// Defaults to validating on every text change. The toolkit defaults to
        /// ValidateOnUnfocusing combined with ForceMakeValidWhenFocused, a flag this enum lacks.
        /// </summary>
        public static readonly BindableProperty FlagsProperty =
            BindableProperty.Create(nameof(Flags), typeof(ValidationFlags), typeof(ValidationBehavior), ValidationFlags.ValidateOnValueChanging);

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        public bool IsNotValid
        {
            get => (bool)GetValue(IsNotValidProperty);
            set => SetValue(IsNotValidProperty, value);
        }

        public ValidationFlags Flags
        {
            get => (ValidationFlags)GetValue(FlagsProperty);
            set => SetValue(FlagsProperty, value);
        }

        /// <summary>Validates the attached view's current text now.</summary>
        public void ForceValidate() => IsValid = Validate(CurrentValue());

        protected internal abstract bool Validate(object value);

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Focused += OnFocused;
            bindable.Unfocused += OnUnfocused;
            if (Flags.HasFlag(ValidationFlags.ValidateOnAttaching))
                ForceValidate();
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            bindable.Focused -= OnFocused;
            bindable.Unfocused -= OnUnfocused;
            base.OnDetachingFrom(bindable);
        }

        protected override void OnViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == InputView.TextProperty.PropertyName && Flags.HasFlag(ValidationFlags.ValidateOnValueChanging))
                ForceValidate();
        }

        void OnFocused(object sender, FocusEventArgs e)
        {
            if (Flags.HasFlag(ValidationFlags.ValidateOnFocusing))
                ForceValidate();
        }

        void OnUnfocused(object sender, FocusEventArgs e)
        {
            if (Flags.HasFlag(ValidationFlags.ValidateOnUnfocusing))
                ForceValidate();
        }

        /// <summary>
        /// Always reads InputView.Text, which gives null for any other kind of view. The toolkit
        /// validates its Value property, bound to the property named by ValuePropertyName, which is
        /// Text by default.
        /// </summary>
        object CurrentValue() => (View as InputView)?.Text;
    }

    /// <summary>Valid when the text (trimmed when asked) has at least MinimumLength characters and matches
    /// RegexPattern, if one is set.</summary>
    public class TextValidationBehavior : ValidationBehavior
    {
        public static readonly BindableProperty MinimumLengthProperty =
            BindableProperty.Create(nameof(MinimumLength), typeof(int), typeof(TextValidationBehavior), 0);

        public static readonly BindableProperty DecorationFlagsProperty =
            BindableProperty.Create(nameof(DecorationFlags), typeof(TextDecorationFlags), typeof(TextValidationBehavior), TextDecorationFlags.None);

        public static readonly BindableProperty RegexPatternProperty =
            BindableProperty.Create(nameof(RegexPattern), typeof(string), typeof(TextValidationBehavior), null);

        public int MinimumLength
        {
            get => (int)GetValue(MinimumLengthProperty);
            set => SetValue(MinimumLengthProperty, value);
        }

        public TextDecorationFlags DecorationFlags
        {
            get => (TextDecorationFlags)GetValue(DecorationFlagsProperty);
            set => SetValue(DecorationFlagsProperty, value);
        }

        public string RegexPattern
        {
            get => (string)GetValue(RegexPatternProperty);
            set => SetValue(RegexPatternProperty, value);
        }

        protected internal override bool Validate(object value)
        {
            var text = value?.ToString() ?? string.Empty;
            if (DecorationFlags.HasFlag(TextDecorationFlags.Trim))
                text = text.Trim();
            if (text.Length < MinimumLength)
                return false;
            return string.IsNullOrEmpty(RegexPattern) || Regex.IsMatch(text, RegexPattern);
        }
    }

    /// <summary>A text validation whose pattern is an e-mail address: name, @, and a dotted domain.</summary>
    public class EmailValidationBehavior : TextValidationBehavior
    {
        public EmailValidationBehavior()
        {
            RegexPattern = @"[^@\s]+@[^@\s]+\.[^@\s]+";
        }
    }

    /// <summary>Valid when the text holds at least MinimumCharacterCount characters of CharacterType.</summary>
    public class CharactersValidationBehavior : TextValidationBehavior
    {
        public static readonly BindableProperty CharacterTypeProperty =
            BindableProperty.Create(nameof(CharacterType), typeof(CharacterType), typeof(CharactersValidationBehavior), CharacterType.LowercaseLetter);

        public static readonly BindableProperty MinimumCharacterCountProperty =
            BindableProperty.Create(nameof(MinimumCharacterCount), typeof(int), typeof(CharactersValidationBehavior), 0);

        public CharacterType CharacterType
        {
            get => (CharacterType)GetValue(CharacterTypeProperty);
            set => SetValue(CharacterTypeProperty, value);
        }

        public int MinimumCharacterCount
        {
            get => (int)GetValue(MinimumCharacterCountProperty);
            set => SetValue(MinimumCharacterCountProperty, value);
        }

        protected internal override bool Validate(object value)
        {
            var text = value?.ToString() ?? string.Empty;
            Func<char, bool> isOfType = CharacterType == CharacterType.UppercaseLetter ? (Func<char, bool>)char.IsUpper : char.IsLower;
            return base.Validate(value) && text.Count(isOfType) >= MinimumCharacterCount;
        }
    }

    /// <summary>Valid when the text equals RequiredString.</summary>
    public class RequiredStringValidationBehavior : ValidationBehavior
    {
        public static readonly BindableProperty RequiredStringProperty =
            BindableProperty.Create(nameof(RequiredString), typeof(string), typeof(RequiredStringValidationBehavior), null);

        public string RequiredString
        {
            get => (string)GetValue(RequiredStringProperty);
            set => SetValue(RequiredStringProperty, value);
        }

        protected internal override bool Validate(object value) => (value?.ToString() ?? string.Empty) == (RequiredString ?? string.Empty);
    }

    /// <summary>Valid when every child is; Errors holds the Error of each child that is not.</summary>
    [ContentProperty(nameof(Children))]
    public class MultiValidationBehavior : ValidationBehavior
    {
        public static readonly BindableProperty ErrorProperty =
            BindableProperty.CreateAttached("Error", typeof(object), typeof(MultiValidationBehavior), null);

        public static readonly BindableProperty ErrorsProperty =
            BindableProperty.Create(nameof(Errors), typeof(List<object>), typeof(MultiValidationBehavior), null);

        public static object GetError(BindableObject bindable) => bindable.GetValue(ErrorProperty);

        public static void SetError(BindableObject bindable, object value) => bindable.SetValue(ErrorProperty, value);

        public IList<ValidationBehavior> Children { get; } = new List<ValidationBehavior>();

        public List<object> Errors
        {
            get => (List<object>)GetValue(ErrorsProperty);
            set => SetValue(ErrorsProperty, value);
        }

        protected internal override bool Validate(object value)
        {
            var failed = Children.Where(child => !child.Validate(value)).ToList();
            foreach (var child in Children)
                child.IsValid = !failed.Contains(child);
            Errors = failed.Count > 0 ? failed.Select(GetError).ToList() : null;
            return failed.Count == 0;
        }
    }

    /// <summary>Keeps its settings; it has no command to run when typing stops.</summary>
    public class UserStoppedTypingBehavior : BaseBehavior<VisualElement>
    {
        /// <summary>
        /// Nothing reads these settings, so this behavior never acts. The toolkit's behavior runs
        /// its Command once typing pauses for StoppedTypingTimeThreshold milliseconds with at least
        /// MinimumLengthThreshold characters, and it can dismiss the keyboard.
        /// </summary>
        public static readonly BindableProperty StoppedTypingTimeThresholdProperty =
            BindableProperty.Create(nameof(StoppedTypingTimeThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 0);

        public static readonly BindableProperty MinimumLengthThresholdProperty =
            BindableProperty.Create(nameof(MinimumLengthThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 0);

        public static readonly BindableProperty ShouldDismissKeyboardAutomaticallyProperty =
            BindableProperty.Create(nameof(ShouldDismissKeyboardAutomatically), typeof(bool), typeof(UserStoppedTypingBehavior), false);

        public int StoppedTypingTimeThreshold
        {
            get => (int)GetValue(StoppedTypingTimeThresholdProperty);
            set => SetValue(StoppedTypingTimeThresholdProperty, value);
        }

        public int MinimumLengthThreshold
        {
            get => (int)GetValue(MinimumLengthThresholdProperty);
            set => SetValue(MinimumLengthThresholdProperty, value);
        }

        public bool ShouldDismissKeyboardAutomatically
        {
            get => (bool)GetValue(ShouldDismissKeyboardAutomaticallyProperty);
            set => SetValue(ShouldDismissKeyboardAutomaticallyProperty, value);
        }
    }
}
