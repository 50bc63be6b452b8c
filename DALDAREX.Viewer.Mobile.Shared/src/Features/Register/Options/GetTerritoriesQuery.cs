/*
 * Query for the territory options of a single country. The country defaults to "US" when the
 * caller gives none.
 */
using DALDAREX.Viewer.Common.Features.Options;
using Envoc.Core.Common.Queries;
using System.Collections.Generic;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register.Options
{
    public class GetTerritoriesQuery : IQuery<List<OptionItem>>
    {
        public GetTerritoriesQuery(string country = "US")
        {
            this.Country = country;
        }

        public string Country { get; set; }
    }
}
