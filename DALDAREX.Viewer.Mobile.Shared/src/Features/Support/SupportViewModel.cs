/*
 * View model for the support screens; it adds nothing to BaseViewModel beyond passing the mediator
 * on.
 */
using DALDAREX.Viewer.Mobile.Shared.Mediator;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    public class SupportViewModel : BaseViewModel
    {
        public SupportViewModel(IAsyncMediator mediator) : base(mediator)
        {
        }
    }
}
