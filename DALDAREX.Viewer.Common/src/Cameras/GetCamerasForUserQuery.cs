/*
 * Query answered with a camera list for one user id, passed to its only constructor.
 */
using Envoc.Core.Common.Queries;
using System.Collections.Generic;

namespace DALDAREX.Viewer.Common.Features.Cameras
{
    public class GetCamerasForUserQuery : IQuery<List<Camera>>
    {
        public GetCamerasForUserQuery(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; set; }
    }
}
