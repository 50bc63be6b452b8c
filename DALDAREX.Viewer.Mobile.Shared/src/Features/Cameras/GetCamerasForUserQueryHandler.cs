/*
 * Fetches the cameras a user may view from the web API, blocking until the GET completes.
 */
using Envoc.Core.Common.Queries;
using DALDAREX.Viewer.Common.Features.Cameras;
using DALDAREX.Viewer.Mobile.Shared.Network;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Threading;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Cameras
{
	public class GetCamerasForUserQueryHandler : IQueryHandler<GetCamerasForUserQuery, List<Camera>> {
		private readonly IApiService apiService;

		public GetCamerasForUserQueryHandler(IWebApiService apiService) {
			this.apiService = apiService;
		}
		
		public List<Camera> Execute(GetCamerasForUserQuery request) {
			// Starts empty and is replaced only by an error-free response, so a failed call yields
			// an empty list.
			List<Camera> cameras = new List<Camera>();
			// UserId is a GetOrPost parameter, which a GET sends in the query string.
			apiService.Get<ApiResult<CameraResult>>("cameras/viewability", (response) => {
					if(!response.HasErrors) {
						cameras = response.Result.Cameras;
					}
				}, default(CancellationToken),
				new Parameter("UserId", request.UserId, ParameterType.GetOrPost)).Wait();

			return cameras; 
		}
	}
}
