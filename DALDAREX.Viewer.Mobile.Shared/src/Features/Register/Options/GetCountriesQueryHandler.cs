/*
 * Answers GetCountriesQuery by fetching the country options from the web API and blocking until
 * the call finishes.
 */
using Envoc.Core.Common.Queries;
using DALDAREX.Viewer.Common.Features.Options;
using DALDAREX.Viewer.Mobile.Shared.Network;
using RestSharp;
using System.Collections.Generic;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register.Options
{
    public class GetCountriesQueryHandler : IQueryHandler<GetCountriesQuery, List<OptionItem<string>>>
    {
        private readonly IApiService apiService;

        public GetCountriesQueryHandler(IWebApiService apiService)
        {
            this.apiService = apiService;
        }

        public List<OptionItem<string>> Execute(GetCountriesQuery request)
        {
            List<OptionItem<string>> countries = null;

            apiService.Get<ApiResult<List<OptionItem<string>>>>("options/countries", response =>
            {
                // When the response reports errors, countries stays null. Callers therefore get
                // null rather than an empty list.
                if (!response.HasErrors)
                {
                    countries = response.Result;
                }
            }).Wait();

            // The result is also null if the callback never ran.
            return countries;
        }
    }
}
