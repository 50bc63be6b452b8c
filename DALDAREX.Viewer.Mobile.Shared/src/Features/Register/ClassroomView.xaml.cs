/*
 * Displays one classroom and keeps its state in the ClassroomViewModel given to the constructor,
 * which is also the binding context. The RoomName and IsSelected bindable properties only pass
 * values through: a binding change reaches the CLR setter through propertyChanged, and the setter
 * both stores the value with SetValue and pushes it into the view model. The getters read the view
 * model, so both sides hold the same value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    public partial class ClassroomView : ContentView
    {
        private readonly ClassroomViewModel viewModel;

        public ClassroomView(ClassroomViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;

            BindingContext = viewModel;
        }

        public static readonly BindableProperty RoomNameProperty =
            BindableProperty.Create(nameof(RoomName), typeof(string), typeof(ClassroomView), string.Empty, defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((ClassroomView)bindable).RoomName = (string)newValue);

        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(ClassroomView), false, defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((ClassroomView)bindable).IsSelected = (bool)newValue);

        public string RoomName
        {
            // The getter reads the view model rather than the bindable property. The setter, which
            // a binding reaches through propertyChanged, updates both so they stay the same.
            get { return viewModel.RoomName; }
            set
            {
                SetValue(RoomNameProperty, value);
                viewModel.RoomName = value;
            }
        }

        public bool IsSelected
        {
            get { return viewModel.IsSelected; }
            set
            {
                SetValue(IsSelectedProperty, value);
                // ToggleClassroomSelected flips the state instead of setting it, so it is called
                // only on a real difference. For example, with the model false, setting true
                // toggles once to true, and setting false does nothing.
                if (viewModel.IsSelected != value)
                {
                    viewModel.ToggleClassroomSelected();
                }
            }
        }
    }
}
