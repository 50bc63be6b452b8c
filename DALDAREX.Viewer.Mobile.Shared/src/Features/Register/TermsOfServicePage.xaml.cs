/*
 * Shows the terms of service page, and the done handler closes it with PopModalAsync, so the page
 * is expected to have been pushed modally.
 */
using System;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    public partial class TermsOfServicePage : ContentPage
    {
        public TermsOfServicePage()
        {
            InitializeComponent();
        }

        protected async void HandleDoneClicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}
