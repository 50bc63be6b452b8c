/*
 * Fetches the territory options for one country from the web API and returns them synchronously,
 * waiting on the request so the callback has stored its list before the method returns.
 */
using Envoc.Core.Common.Queries;
using DALDAREX.Viewer.Common.Features.Options;
using DALDAREX.Viewer.Mobile.Shared.Network;
using RestSharp;
using System.Collections.Generic;
using System.Threading;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register.Options
{
    public class GetTerritoriesQueryHandler : IQueryHandler<GetTerritoriesQuery, List<OptionItem>>
    {
        private readonly IApiService apiService;

        public GetTerritoriesQueryHandler(IWebApiService apiService)
        {
            this.apiService = apiService;
        }

        /// <summary>
        /// Same blocking pattern as the countries handler: returns null on an API error.
        /// </summary>
        public List<OptionItem> Execute(GetTerritoriesQuery request)
        {
            // Stays null unless the callback runs and sees a response free of errors.
            List<OptionItem> territories = null;

            apiService.Get<ApiResult<List<OptionItem>>>("options/territories", response =>
            {
                if (!response.HasErrors)
                {
                    territories = response.Result;
                }
            }, default(CancellationToken),
            new Parameter("country", request.Country, ParameterType.QueryString)).Wait();

            return territories;
        }
    }
}
