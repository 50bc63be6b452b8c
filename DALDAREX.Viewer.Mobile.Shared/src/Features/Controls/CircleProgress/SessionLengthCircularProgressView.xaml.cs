/*
 * Hosts a XAML-defined content view with one bindable string property, SessionLength, which binds
 * one-way from its source by default and starts as an empty string.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls.CircleProgress
{
    public partial class SessionLengthCircularProgressView : ContentView
    {
        public static readonly BindableProperty SessionLengthProperty = BindableProperty.Create(
            propertyName: "SessionLength",
            returnType: typeof(string),
            declaringType: typeof(SessionLengthCircularProgressView),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.OneWay
            );

        public SessionLengthCircularProgressView()
        {
            InitializeComponent();
        }

        public string SessionLength
        {
            get => (string)GetValue(SessionLengthProperty);
            set
            {
                // String equality decides here, so null and an empty string count as different
                // values and switching between them still calls SetValue.
                if (SessionLength != value) SetValue(SessionLengthProperty, value);
            }
        }
    }
}
