/*
 * Exposes the current user's name, facility, login count, session limit and session time as
 * strings that raise change notifications, copied from App.CurrentUserState each time OnAppearing
 * is called. LogoutCommand sends a LogoutCommand through the mediator without awaiting it.
 */
using DALDAREX.Viewer.Mobile.Shared.Features.Authentication;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Dashboard
{
    public class MenuPageViewModel : BaseViewModel
    {
        string name = string.Empty;
        string facility = string.Empty;
        string loginCount = string.Empty;
        string sessionLimit = string.Empty;
        string sessionTime = string.Empty;

        public Command LogoutCommand { get; private set; }

        public MenuPageViewModel(IAsyncMediator mediator)
            : base(mediator)
        {
            LogoutCommand = new Command((action) => Mediator.ExecuteAsync(new LogoutCommand()));
        }

        public void OnAppearing()
        {
            // With no user state the method returns early, so IsBusy stays true and the earlier
            // values remain.
            IsBusy = true;

            var userState = App.CurrentUserState;

            if (userState is null)
            {
                return;
            }

            // The name is shown with an exclamation mark appended.
            Name = userState.Name + "!";
            Facility = userState.Center;
            LoginCount = userState.LogCount;
            SessionLimit = userState.SessionLimit;
            SessionTime = userState.SessionTime;

            IsBusy = false;
        }

        public string Name
		{
            get => name;
			set
			{
                // Setters raise PropertyChanged on every assignment, even when the value is
                // unchanged.
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Facility
        {
            get => facility;
            set
            {
                facility = value;
                OnPropertyChanged(nameof(Facility));
            }
        }

        public string LoginCount
        {
            get => loginCount;
            set
            {
                loginCount = value;
                OnPropertyChanged(nameof(LoginCount));
            }
        }

        public string SessionLimit
        {
            get => sessionLimit;
            set
            {
                sessionLimit = value;
                OnPropertyChanged(nameof(SessionLimit));
            }
        }

        public string SessionTime
        {
            get => sessionTime;
            set
            {
                sessionTime = value;
                OnPropertyChanged(nameof(SessionTime));
            }
        }
    }
}
