/*
 * Shows a client picker bound to the given view model, lets the view model load when the page
 * appears, and navigates back when the view model reports a selection or cancel is tapped.
 */
using System;
using DALDAREX.Viewer.Mobile.Shared.Features.Navigation;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    public partial class SelectClientPage : BaseContentPage
    {
        private SelectClientViewModel viewModel;

        public SelectClientPage(SelectClientViewModel viewModel)
        {
            InitializeComponent();
            // The field keeps the view model so that OnAppearing can call it later.
            BindingContext = this.viewModel = viewModel;

            viewModel.ClientSelected += async (sender, e) =>
            {
                await Navigation.PopAsync();
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await viewModel.OnAppearing();
        }

        async void HandleCancelClicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
    }
}
