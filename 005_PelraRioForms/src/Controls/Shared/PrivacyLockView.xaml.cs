namespace PelraRio.Forms.Controls.Shared
{
    using System.Windows.Input;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// The lock used to prompt the user to unlock the privacy view
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyLockView : ContentView
    {
        /// <summary>
        /// Gets or sets the Command that is executed when the lock is tapped.
        /// </summary>
        public ICommand PrivacyLockCommand
        {
            // Null until the host page sets or binds a command.
            get => (ICommand)this.GetValue(PrivacyLockCommandProperty);
            // Store through the bindable property, not a field, so the tap recognizer's binding in
            // the XAML sees changes made after construction.
            set => this.SetValue(PrivacyLockCommandProperty, value);
        }

        #region BINDABLE PROPERTIES

        /// <summary>
        /// PrivacyLockCommand property
        /// </summary>
        public static readonly BindableProperty PrivacyLockCommandProperty = BindableProperty.Create(
            propertyName: nameof(PrivacyLockCommand),
            returnType: typeof(ICommand),
            declaringType: typeof(PrivacyLockView),
            defaultValue: default(ICommand),
            defaultBindingMode: BindingMode.OneWay);

        #endregion BINDABLE PROPERTIES

        /// <summary>
        /// Initializes a new instance of the <see cref="PrivacyLockView"/> class.
        /// </summary>
        public PrivacyLockView()
        {
            // Builds the lock images and the tap binding to PrivacyLockCommand.
            this.InitializeComponent();
        }
    }
}
