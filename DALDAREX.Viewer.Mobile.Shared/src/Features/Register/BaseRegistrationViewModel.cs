/*
 * Loads and caches lookup data for the registration screens through the mediator. Countries and
 * clients are fetched only when the cached list is null or empty, but territories are fetched
 * again on every call. Countries and territories are held in static fields, so every instance of
 * this class and of any subclass shares them; clients are stored on App.AllClients. LoadLocations
 * starts both location loads at once and completes when both have finished.
 */
using DALDAREX.Viewer.Common.Features.Clients;
using DALDAREX.Viewer.Common.Features.Options;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Mobile.Shared.Features.Register.Options;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    public class BaseRegistrationViewModel : BaseViewModel
    {
        private int bubbleCount;
        
        /// <summary>
        /// Static and shared: a load made through one view model is seen by every other one.
        /// </summary>
        protected static List<OptionItem> territories;
        protected static List<OptionItem<string>> countries;

        #region Constructors
        public BaseRegistrationViewModel(IAsyncMediator mediator) : base(mediator)
        {
        }
        #endregion
        
        #region Properties
        public virtual RegisterUserCommand RegisterUserCommand { get; set; }

        public int BubbleCount
        {
            get { return this.bubbleCount; }
            set
            {
                this.bubbleCount = value;
                this.OnPropertyChanged(nameof(this.BubbleCount));
            }
        }
        #endregion

        #region Methods
        public virtual Task LoadLocations()
        {
            // LoadTerritories is called with no argument here, so GetTerritoriesQuery receives a
            // null country.
            return Task.WhenAll(LoadCountries(), LoadTerritories());
        }

        public virtual async Task LoadCountries()
        {
            // An empty list counts as not loaded, so an empty earlier result triggers a new
            // request.
            if (countries == null || !countries.Any())
            {
                countries = await this.Mediator.RequestAsync(new GetCountriesQuery());
            }
        }

        public virtual async Task LoadTerritories(string country = null)
        {
             // Unlike countries, there is no cache check here. Each call replaces the shared list,
             // so when calls overlap, the one that finishes last decides the contents.
             territories = await this.Mediator.RequestAsync(new GetTerritoriesQuery(country));
        }

        public virtual async Task LoadClients()
        {
            if (App.AllClients == null || !App.AllClients.Any())
            {
                App.AllClients = await this.Mediator.RequestAsync(new GetClientsQuery());
            }
        }
        #endregion
    }
}
