/*
 * Hosts a XAML-defined content view with two bindable string properties, LoginCount and
 * SessionLimit, both defaulting to an empty string. A change to LoginCount runs a callback that
 * writes the new value back through the CLR setter, where the equality check stops it from calling
 * SetValue again.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls.CircleProgress
{
    public partial class LoginCountCircularProgressView : ContentView
    {
        /// <summary>
        /// Binds two-way by default, so a value set on the view also flows back to the bound
        /// source.
        /// </summary>
        public static readonly BindableProperty LoginCountProperty = BindableProperty.Create(
        propertyName: "LoginCount",
        returnType: typeof(string),
        declaringType: typeof(LoginCountCircularProgressView),
        defaultValue: string.Empty,
        defaultBindingMode: BindingMode.TwoWay,
        propertyChanged: LoginCountChanged);

        /// <summary>
        /// Binds one-way by default and has no change callback, so the view only reads it from the
        /// source.
        /// </summary>
        public static readonly BindableProperty SessionLimitProperty = BindableProperty.Create(
        propertyName: "SessionLimit",
        returnType: typeof(string),
        declaringType: typeof(LoginCountCircularProgressView),
        defaultValue: string.Empty,
        defaultBindingMode: BindingMode.OneWay);

        public LoginCountCircularProgressView()
        {
            InitializeComponent();
        }

        public string LoginCount
        {
            get => (string)GetValue(LoginCountProperty);
            set
            {
                // Assigning the current value does nothing, which keeps the write-back in
                // LoginCountChanged from looping.
                if (LoginCount != value) SetValue(LoginCountProperty, value);
            }
        }

        
        public string SessionLimit
        {
            get => (string)GetValue(SessionLimitProperty);
            set
            {
                if (SessionLimit != value) SetValue(SessionLimitProperty, value);
            }
        }

        private static void LoginCountChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (LoginCountCircularProgressView)bindable;
            view.LoginCount = newValue?.ToString();
        }
    }
}
