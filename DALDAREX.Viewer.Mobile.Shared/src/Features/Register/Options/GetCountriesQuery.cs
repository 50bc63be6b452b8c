/*
 * Parameterless mediator query for the list of countries as string-keyed option items.
 */
using DALDAREX.Viewer.Common.Features.Options;
using Envoc.Core.Common.Queries;
using System.Collections.Generic;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register.Options
{
    public class GetCountriesQuery : IQuery<List<OptionItem<string>>>
    {

    }
}
