/*
 * Shows one FAQ entry on its own page by copying its title and content into two labels at
 * construction.
 */
using DALDAREX.Viewer.Common.Features.Support;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
	public partial class FAQContentPage : ContentPage
	{
		public FAQContentPage (FAQItem item)
		{
			InitializeComponent ();
            lblTitle.Text = item.Title;
            lblContent.Text = item.Content;
        }
	}
}
