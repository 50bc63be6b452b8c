/*
 * Backs the client search during registration. OnAppearing loads the full client list behind a
 * loading dialog, and each change to SearchText then filters that list locally into Clients. Text
 * shorter than three characters empties Clients and sets FacilityNameEntered false; longer text
 * lists every client whose name contains it, ignoring case. Setting SelectedClient broadcasts the
 * client through MessagingCenter and raises ClientSelected.
 */
using Envoc.Core.Common.Extensions;
using Envoc.Core.Common.Mediator;
using DALDAREX.Viewer.Common.Features.Clients;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Features.Controls;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
	public class SelectClientViewModel : BaseViewModel
	{
		private List<Client> allClients;
		private ObservableCollection<ClientViewModel> clients;
		private ClientViewModel selectedClient;
		/// <summary>
		/// Starts true and turns false only after a search shorter than three characters.
		/// </summary>
		private bool facilityNameEntered = true;
		private string searchText = string.Empty;

		public SelectClientViewModel(IAsyncMediator mediator) : base(mediator)
		{
			this.allClients = new List<Client>();
            this.clients = new ObservableCollection<ClientViewModel>();
		}

		public event EventHandler ClientSelected;

		public bool FacilityNameEntered
		{
			get 
			{ 
				return facilityNameEntered; 
			}
			set 
			{
				this.facilityNameEntered = value;

				OnPropertyChanged(nameof(FacilityNameEntered));
			}
		}

		public string SearchText
		{
			get
			{
				return this.searchText;
			}
			set
			{
				// Null becomes empty, so the search never sees null text.
				this.searchText = value.ConvertNullToEmptyString();

				this.PerformSearch();

				OnPropertyChanged(nameof(SearchText));
			}
		}

		public ObservableCollection<ClientViewModel> Clients
		{
			get
			{
				return this.clients;
			}
			set
			{
				this.clients = value;

				OnPropertyChanged(nameof(Clients));
			}
		}

		public ClientViewModel SelectedClient
		{
			get
			{
				return this.selectedClient;
			}
			set
			{
				this.selectedClient = value;

				// The announcement runs before the property notice, and a null selection is
				// announced too.
				OnClientSelected(this.selectedClient);

				OnPropertyChanged(nameof(SelectedClient));
			}
		}

		public async Task OnAppearing()
		{
			DialogService.ShowLoading();

			await this.GetClients();

			DialogService.HideLoading();
		}

		private async Task GetClients()
		{
			// A list already held in App.AllClients is reused; the query runs only when that is
			// null.
			this.allClients = App.AllClients ?? await this.Mediator.RequestAsync(new GetClientsQuery());
		}

		private void PerformSearch()
		{
			this.Clients.Clear();

			// Example: "ab" clears the list and sets the flag false; "abc" lists clients named
			// "Little Abc" and "Abc Care" alike.
			if (string.IsNullOrEmpty(this.SearchText) || this.SearchText.Length < 3)
			{
				this.FacilityNameEntered = false;

				return;
			}

			this.FacilityNameEntered = true;

			var filteredClients = this.allClients.Where(x => x.Name.IndexOf(this.SearchText, StringComparison.OrdinalIgnoreCase) >= 0).ToList();

			foreach (var client in filteredClients)
			{
				this.Clients.Add(new ClientViewModel(Mediator) { Id = client.Id, Name = client.Name });
			}
		}

		public void OnClientSelected(ClientViewModel client)
		{
			MessagingCenter.Send(this, MessageCenterKeys.ClientSelected, client);

			if (this.ClientSelected != null)
			{
				this.ClientSelected(this, null);
			}
		}             
	}
}
