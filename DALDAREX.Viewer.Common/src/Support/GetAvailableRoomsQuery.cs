/*
 * Query answered with the available rooms for a facility name and a user name.
 */
using Envoc.Core.Common.Queries;
using System.Collections.Generic;

namespace DALDAREX.Viewer.Common.Features.Support
{
    public class GetAvailableRoomsQuery : IQuery<List<AvailableRoom>>
    {
        /// <summary>
        /// Both arguments are strings, so swapping facility and username still compiles.
        /// </summary>
        public GetAvailableRoomsQuery(string facilityName, string username)
        {
            FacilityName = facilityName;
            UserName = username;
        }

        public string FacilityName { get; set; }
        public string UserName { get; set; }
    }
}
