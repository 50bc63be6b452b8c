/*
 * Loads all clients from the SOAP service's "Clients" call. It blocks with Wait until the call
 * completes, then returns whatever the callback stored.
 */
using System.Collections.Generic;
using Envoc.Core.Common.Queries;
using Newtonsoft.Json;
using DALDAREX.Viewer.Common.Features.Clients;
using DALDAREX.Viewer.Mobile.Shared.Network;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    public class GetClientsQueryHandler : IQueryHandler<GetClientsQuery, List<Client>>
    {
        private readonly ISoapApiService apiService;

        public GetClientsQueryHandler(ISoapApiService apiService)
        {
            this.apiService = apiService;
        }

        public List<Client> Execute(GetClientsQuery request)
        {
            var clients = new List<Client>();

            this.apiService.Get<List<Client>>("Clients", response =>
            {
                // The response replaces the list as-is, so a null response makes Execute return
                // null rather than an empty list.
                clients = response;
            }).Wait();

            return clients;
        }
    }

}
