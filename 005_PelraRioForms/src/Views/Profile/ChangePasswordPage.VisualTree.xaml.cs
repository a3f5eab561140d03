/*
 * Builds the change-password form in code. It loads the theme and the page's styles, then three
 * password entries with validation behaviors. The update button is enabled only when
 * FieldsHaveValues and all three validators report valid.
 */
#pragma warning disable RECS0026 // Possible unassigned object created by 'new'
using System;
using System.Collections.Generic;
using System.Reflection;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Forms.Effects;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPageBase<ChangePasswordViewModel>
    {
        /// <summary>
        /// These fields keep the validators and the new-password entry so later bindings can use
        /// them as sources.
        /// </summary>
        TextValidationBehavior CurrentPasswordValidator;
        Entry NewPassword;
        MultiValidationBehavior NewPasswordValidator;
        /// <summary>
        /// Its required string is bound to the new password's text, so it checks the confirmation
        /// against that entry.
        /// </summary>
        RequiredStringValidationBehavior ConfirmNewPasswordValidator;

        /// <summary>
        /// Order matters: the theme is loaded before any GetStyle call, and each validator exists
        /// before the bindings that use it as a source, including the update button's enable rule.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetBinding(Page.TitleProperty, "Title");

            var theme = new ResourceDictionary();
            theme.SetAndLoadSource(
                new Uri("../../Styles/DefaultTheme.xaml;assembly=PelraRio.Forms", UriKind.RelativeOrAbsolute),
                "Styles/DefaultTheme.xaml",
                typeof(ChangePasswordPage).GetTypeInfo().Assembly,
                new XmlLineInfo());
            Resources.Add(theme);

            var entryStyle = new Style(typeof(Entry));
            entryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = new Binding("ColorPalette.PrimaryTextPalette.Color") });
            if (Device.RuntimePlatform == Device.iOS)
                entryStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
            entryStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Binding("ColorPalette.SecondaryBackgroundColor") });
            entryStyle.Setters.Add(new Setter { Property = Entry.ClearButtonVisibilityProperty, Value = ClearButtonVisibility.WhileEditing });
            Resources.Add("EntryStyle", entryStyle);

            var entryFieldLabelStyle = new Style(typeof(Span));
            entryFieldLabelStyle.Setters.Add(new Setter { Property = Span.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Span)) });
            entryFieldLabelStyle.Setters.Add(new Setter { Property = Span.FontAttributesProperty, Value = FontAttributes.Bold });
            entryFieldLabelStyle.Setters.Add(new Setter { Property = Span.TextColorProperty, Value = new Binding("ColorPalette.PrimaryTextPalette.Color") });
            Resources.Add("EntryFieldLabel", entryFieldLabelStyle);

            // Header bar
            var closeButton = new Button
            {
                Text = "\uF053",
                FontFamily = "FA-FS",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Button)),
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Start
            };
            closeButton.SetBinding(VisualElement.BackgroundColorProperty, "ColorPalette.BackgroundColor");
            closeButton.SetBinding(Button.CommandProperty, "CloseCommand");

            var titleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");

            var headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                }
            };
            headerGrid.Children.Add(closeButton, 0, 0);
            headerGrid.Children.Add(titleLabel, 1, 0);

            var headerLayout = new StackLayout
            {
                IsVisible = Device.RuntimePlatform != Device.iOS,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                MinimumHeightRequest = 50,
                Children = { headerGrid }
            };
            headerLayout.SetBinding(VisualElement.BackgroundColorProperty, "ColorPalette.BackgroundColor");

            // Current password
            var currentPasswordLabel = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Current Password", Style = GetStyle("EntryFieldLabel") },
                        new Span { Style = GetStyle("RequiredFieldIndicator") }
                    }
                }
            };

            var currentPasswordEntry = new Entry
            {
                Style = GetStyle("EntryStyle"),
                ReturnType = ReturnType.Next,
                IsPassword = true,
                Keyboard = Keyboard.Plain
            };
            currentPasswordEntry.SetBinding(Entry.TextProperty, "CurrentPassword");
            currentPasswordEntry.Effects.Add(new NoUnderlineEffect());
            CurrentPasswordValidator = new TextValidationBehavior { MinimumLength = 1 };
            currentPasswordEntry.Behaviors.Add(CurrentPasswordValidator);

            var currentPasswordError = new Label
            {
                Text = "Empty password is not allowed",
                Style = GetStyle("InvalidEntryMessageStyle")
            };
            currentPasswordError.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNotValid", source: CurrentPasswordValidator));

            var currentPasswordLayout = new StackLayout
            {
                Children = { currentPasswordLabel, currentPasswordEntry, currentPasswordError }
            };

            // New password
            var newPasswordLabel = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "New Password", Style = GetStyle("EntryFieldLabel") },
                        new Span { Style = GetStyle("RequiredFieldIndicator") }
                    }
                }
            };

            NewPassword = new Entry
            {
                StyleId = "NewPassword",
                Style = GetStyle("EntryStyle"),
                ReturnType = ReturnType.Next,
                Keyboard = Keyboard.Plain,
                ClearButtonVisibility = ClearButtonVisibility.Never
            };
            NewPassword.SetBinding(Entry.TextProperty, "NewPassword");
            NewPassword.SetBinding(Entry.IsPasswordProperty, "HideNewPassword");
            NewPassword.Effects.Add(new NoUnderlineEffect());

            NewPasswordValidator = new MultiValidationBehavior();
            NewPasswordValidator.SetBinding(MultiValidationBehavior.FlagsProperty, "NewPasswordValidatorFlags");

            var notEmptyRule = new TextValidationBehavior { MinimumLength = 1 };
            MultiValidationBehavior.SetError(notEmptyRule, "Empty password is not allowed");
            NewPasswordValidator.Children.Add(notEmptyRule);

            var minimumLengthRule = new TextValidationBehavior { MinimumLength = 6 };
            MultiValidationBehavior.SetError(minimumLengthRule, "Password must be at least 6 characters");
            NewPasswordValidator.Children.Add(minimumLengthRule);

            var uppercaseRule = new CharactersValidationBehavior
            {
                CharacterType = CharacterType.UppercaseLetter,
                MinimumCharacterCount = 1
            };
            MultiValidationBehavior.SetError(uppercaseRule, "Password must contain at least one uppercase and one lowercase letter");
            NewPasswordValidator.Children.Add(uppercaseRule);

            var lowercaseRule = new CharactersValidationBehavior
            {
                CharacterType = CharacterType.LowercaseLetter,
                MinimumCharacterCount = 1
            };
            MultiValidationBehavior.SetError(lowercaseRule, "Password must contain at least one uppercase and one lowercase letter");
            NewPasswordValidator.Children.Add(lowercaseRule);

            NewPassword.Behaviors.Add(NewPasswordValidator);

            var newPasswordToggle = new Label
            {
                Padding = new Thickness(0, 0, 10, 0),
                FontFamily = "FA-PS",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.End
            };
            newPasswordToggle.SetBinding(Label.TextProperty, "ShowHideIcon");
            var newPasswordToggleTap = new TapGestureRecognizer();
            newPasswordToggleTap.SetBinding(TapGestureRecognizer.CommandProperty, "HideNewPasswordCommand");
            newPasswordToggle.GestureRecognizers.Add(newPasswordToggleTap);

            var newPasswordGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            newPasswordGrid.Children.Add(NewPassword, 0, 2, 0, 1);
            newPasswordGrid.Children.Add(newPasswordToggle, 1, 2, 0, 1);

            var newPasswordError = new Label { Style = GetStyle("InvalidEntryMessageStyle") };
            newPasswordError.SetBinding(Label.TextProperty, new Binding("Errors[0]", source: NewPasswordValidator));
            newPasswordError.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNotValid", source: NewPasswordValidator));

            var newPasswordLayout = new StackLayout
            {
                Children = { newPasswordLabel, newPasswordGrid, newPasswordError }
            };

            // Confirm new password
            var confirmPasswordLabel = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Confirm New Password", Style = GetStyle("EntryFieldLabel") },
                        new Span { Style = GetStyle("RequiredFieldIndicator") }
                    }
                }
            };

            var confirmPasswordEntry = new Entry
            {
                Style = GetStyle("EntryStyle"),
                ReturnType = ReturnType.Done,
                Keyboard = Keyboard.Plain,
                ClearButtonVisibility = ClearButtonVisibility.Never
            };
            confirmPasswordEntry.SetBinding(Entry.TextProperty, "ConfirmNewPassword");
            confirmPasswordEntry.SetBinding(Entry.IsPasswordProperty, "HideConfirmNewPassword");
            confirmPasswordEntry.Effects.Add(new NoUnderlineEffect());

            ConfirmNewPasswordValidator = new RequiredStringValidationBehavior();
            ConfirmNewPasswordValidator.SetBinding(RequiredStringValidationBehavior.FlagsProperty, "ConfirmNewPasswordValidatorFlags");
            ConfirmNewPasswordValidator.SetBinding(RequiredStringValidationBehavior.RequiredStringProperty, new Binding("Text", source: NewPassword));
            confirmPasswordEntry.Behaviors.Add(ConfirmNewPasswordValidator);

            var confirmPasswordToggle = new Label
            {
                Padding = new Thickness(0, 0, 10, 0),
                FontFamily = "FA-PS",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.End
            };
            confirmPasswordToggle.SetBinding(Label.TextProperty, "ShowHideConfirmNewPasswordIcon");
            var confirmPasswordToggleTap = new TapGestureRecognizer();
            confirmPasswordToggleTap.SetBinding(TapGestureRecognizer.CommandProperty, "HideConfirmNewPasswordCommand");
            confirmPasswordToggle.GestureRecognizers.Add(confirmPasswordToggleTap);

            var confirmPasswordGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            confirmPasswordGrid.Children.Add(confirmPasswordEntry, 0, 2, 0, 1);
            confirmPasswordGrid.Children.Add(confirmPasswordToggle, 1, 2, 0, 1);

            var confirmPasswordError = new Label
            {
                Text = "Passwords must match",
                Style = GetStyle("InvalidEntryMessageStyle")
            };
            confirmPasswordError.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNotValid", source: ConfirmNewPasswordValidator));

            var confirmPasswordLayout = new StackLayout
            {
                Children = { confirmPasswordLabel, confirmPasswordGrid, confirmPasswordError }
            };

            // Update button
            var updatePasswordButton = new Button
            {
                Style = GetStyle("PrimaryButton"),
                HeightRequest = 45,
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            updatePasswordButton.SetBinding(Button.TextProperty, "UpdatePasswordButtonText");
            updatePasswordButton.SetBinding(Button.CommandProperty, "UpdatePasswordCommand");

            var canUpdateBinding = new MultiBinding
            {
                Converter = new VariableMultiValueConverter { ConditionType = MultiBindingCondition.All },
                Bindings =
                {
                    new Binding("FieldsHaveValues"),
                    new Binding("IsValid", source: CurrentPasswordValidator),
                    new Binding("IsValid", source: NewPasswordValidator),
                    new Binding("IsValid", source: ConfirmNewPasswordValidator)
                }
            };
            updatePasswordButton.SetBinding(VisualElement.IsEnabledProperty, canUpdateBinding);

            var disabledTrigger = new Trigger(typeof(Button))
            {
                Property = VisualElement.IsEnabledProperty,
                Value = false,
                Setters = { new Setter { Property = VisualElement.StyleProperty, Value = GetStyle("DisabledButton") } }
            };
            updatePasswordButton.Triggers.Add(disabledTrigger);

            // Forgot password link
            var forgotPasswordLabel = new Label
            {
                Text = "Forgot your password?",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Margin = new Thickness(30),
                HorizontalOptions = LayoutOptions.Center
            };
            var forgotPasswordTap = new TapGestureRecognizer();
            forgotPasswordTap.SetBinding(TapGestureRecognizer.CommandProperty, "ResetPasswordCommand");
            forgotPasswordLabel.GestureRecognizers.Add(forgotPasswordTap);

            var formGrid = new Grid
            {
                Margin = new Thickness(20),
                RowSpacing = 10,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(95) },
                    new RowDefinition { Height = new GridLength(100) },
                    new RowDefinition { Height = new GridLength(90) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            formGrid.Children.Add(currentPasswordLayout, 0, 0);
            formGrid.Children.Add(newPasswordLayout, 0, 1);
            formGrid.Children.Add(confirmPasswordLayout, 0, 2);
            formGrid.Children.Add(updatePasswordButton, 0, 3);
            formGrid.Children.Add(forgotPasswordLabel, 0, 4);

            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { headerLayout, formGrid }
            };
        }

        /// <summary>
        /// Casts to Style, so a non-Style resource under the key throws an invalid cast.
        /// </summary>
        private Style GetStyle(string key)
        {
            // Page resources win over application resources with the same key.
            if (Resources.TryGetValue(key, out var value)
                || (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)))
                return (Style)value;

            // A missing key throws here, so a misspelled style name fails when the page is built.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
