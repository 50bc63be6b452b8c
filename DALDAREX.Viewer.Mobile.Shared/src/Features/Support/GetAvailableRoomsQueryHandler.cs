/*
 * Answers the available rooms query. It calls the SOAP service's AvailableRooms operation with the
 * user name and facility name as parameters and returns the list the callback receives.
 */
using System.Collections.Generic;
using System.Threading;
using DALDAREX.Viewer.Common.Features.Support;
using DALDAREX.Viewer.Mobile.Shared.Network;
using RestSharp;
using Envoc.Core.Common.Queries;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    public class GetAvailableRoomsQueryHandler : IQueryHandler<GetAvailableRoomsQuery, List<AvailableRoom>>
    {
        private readonly ISoapApiService apiService;

        public GetAvailableRoomsQueryHandler(ISoapApiService apiService)
        {
            this.apiService = apiService;
        }

        public List<AvailableRoom> Execute(GetAvailableRoomsQuery request)
        {
            var rooms = new List<AvailableRoom>();
            Parameter[] parameters =
            {
                new Parameter("Username", request.UserName, ParameterType.GetOrPost),
                new Parameter("FacilityName", request.FacilityName, ParameterType.GetOrPost)
            };
            // Wait blocks the calling thread until the request task ends; if the callback was not
            // called by then, the empty list made above is returned. The new CancellationToken can
            // never be cancelled, so the request runs to its end.
            apiService.Get<List<AvailableRoom>>("AvailableRooms", response =>
            {
                rooms = response;
            },new CancellationToken(),parameters).Wait();
            return rooms;
        }
    }
}
