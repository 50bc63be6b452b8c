/*
 * Builds a client's camera list from its class options. It calls "options/classes" with ClientId
 * as centerId, blocks until the call completes, then keeps each option whose Metadata equals
 * "Camera", taking Id from Value and RoomName from Label. If the response has errors or a null
 * result, the option list stays empty and an empty camera list is returned.
 */
using Envoc.Core.Common.Queries;
using DALDAREX.Viewer.Common.Features.Cameras;
using DALDAREX.Viewer.Common.Features.Clients;
using DALDAREX.Viewer.Common.Features.Options;
using DALDAREX.Viewer.Mobile.Shared.Network;
using RestSharp;
using System.Collections.Generic;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    public class GetCamerasForClientQueryHandler : IQueryHandler<GetCamerasForClientQuery, List<Camera>>
    {
        private readonly IApiService apiService;

        /// <summary>
        /// Accepts IWebApiService but stores it as IApiService, which compiles only because the
        /// first converts to the second.
        /// </summary>
        public GetCamerasForClientQueryHandler(IWebApiService apiService)
        {
            this.apiService = apiService;
        }

        public List<Camera> Execute(GetCamerasForClientQuery request)
        {
            var cameras = new List<Camera>();

            var parameters = new Parameter[] {
                    new Parameter("centerId", request.ClientId, ParameterType.GetOrPost)
            };

            var optionItems = new List<OptionItem>();
            this.apiService.Get<ApiResult<List<OptionItem>>>("options/classes", response =>
            {
                if (response.HasErrors == false && response.Result != null)
                {
                    optionItems = response.Result;
                }
            }, parameters: parameters).Wait();

            foreach (var option in optionItems)
            {
                // string.Equals is ordinal and case-sensitive, so only an exact "Camera" match is
                // kept, and other class options are dropped.
                if (option.Metadata.Equals("Camera"))
                {
                    cameras.Add(new Camera
                    {
                        Id = option.Value.ToString(),
                        RoomName = option.Label
                    });
                }
            }

            return cameras;
        }
    }
}
