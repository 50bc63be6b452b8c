/*
 * Shows the view model's FAQ items as text cells bound to each item's Title, and pushes a content
 * page for the tapped item.
 */
using DALDAREX.Viewer.Common.Features.Support;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    /// <summary>
    /// Lists the built-in questions; tapping one opens its answer.
    /// </summary>
    public class FAQListingPage : ContentPage
    {
        public FAQListingPage(FAQListViewModel viewModel)
        {
            Title = "FAQ";
            var list = new ListView { ItemsSource = viewModel.FAQItems, ItemTemplate = new DataTemplate(typeof(TextCell)) };
            list.ItemTemplate.SetBinding(TextCell.TextProperty, nameof(FAQItem.Title));
            list.ItemTapped += async (sender, e) =>
            {
                // Clearing the selection removes the row highlight and lets the same row be tapped
                // again.
                list.SelectedItem = null;
                await Navigation.PushAsync(new FAQContentPage((FAQItem)e.Item));
            };
            Content = list;
        }
    }
}
