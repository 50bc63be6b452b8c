// Stand-in for Rg.Plugins.Popup, which no registry serves: popup pages kept on a stack shown over
// the current page; the phone stand-in shows the top one.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation : IPopupNavigation
    {
        private readonly List<PopupPage> stack = new List<PopupPage>();

        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (this.stack)
                {
                    return this.stack.ToArray();
                }
            }
        }

        /// <summary>
        /// The animate flag is ignored and the page is only added to the list, so nothing is shown
        /// and the task completes at once, unlike Rg.Plugins.Popup, which displays the page.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (this.stack)
            {
                this.stack.Add(page);
            }
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            lock (this.stack)
            {
                if (this.stack.Count > 0)
                {
                    this.stack.RemoveAt(this.stack.Count - 1);
                }
            }
            return Task.CompletedTask;
        }

        public Task PopAllAsync(bool animate = true)
        {
            lock (this.stack)
            {
                this.stack.Clear();
            }
            return Task.CompletedTask;
        }
    }
}
