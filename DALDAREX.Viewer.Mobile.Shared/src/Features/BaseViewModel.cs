using DALDAREX.Viewer.Mobile.Shared.Mediator;

namespace DALDAREX.Viewer.Mobile.Shared.Features
{
    /// <summary>
    /// Gives every view model the mediator that sends its commands and queries.
    /// </summary>
    public class BaseViewModel : MvvmHelpers.BaseViewModel
    {
        public BaseViewModel(IAsyncMediator mediator)
        {
            Mediator = mediator;
        }

        protected IAsyncMediator Mediator { get; }
    }
}
