/*
 * Modal page for the privacy policy; its Done handler pops the modal to return to the page that
 * pushed it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    public partial class PrivacyPolicyPage : ContentPage
    {
        public PrivacyPolicyPage()
        {
            InitializeComponent();
        }

        protected async void HandleDoneClicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}
