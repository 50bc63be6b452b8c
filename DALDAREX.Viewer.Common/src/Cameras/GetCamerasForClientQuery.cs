/*
 * Query answered with a camera list for one client id, which the only constructor takes.
 */
using Envoc.Core.Common.Queries;
using System.Collections.Generic;

namespace DALDAREX.Viewer.Common.Features.Cameras
{
    public class GetCamerasForClientQuery : IQuery<List<Camera>>
    {
        public GetCamerasForClientQuery(string clientId)
        {
            ClientId = clientId;
        }

        public string ClientId { get; set; }
    }
}
