/*
 * Parameterless query answered with a list of Client objects.
 */
using Envoc.Core.Common.Queries;
using System.Collections.Generic;

namespace DALDAREX.Viewer.Common.Features.Clients
{
    public class GetClientsQuery : IQuery<List<Client>>
    {
    }
}
