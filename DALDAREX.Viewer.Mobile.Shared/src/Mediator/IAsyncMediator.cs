/*
 * Async contract dispatching Envoc commands and queries; commands yield a result wrapper,
 * optionally typed, while queries yield their value directly.
 */
using System.Threading.Tasks;
using Envoc.Core.Common.Commands;
using Envoc.Core.Common.Queries;

namespace DALDAREX.Viewer.Mobile.Shared.Mediator
{
    public interface IAsyncMediator
    {
        Task<CommandResultBase> ExecuteAsync(ICommand commandRequest);
        Task<CommandResultBase<TResult>> ExecuteAsync<TResult>(ICommand<TResult> commandRequest);
        Task<TResult> RequestAsync<TResult>(IQuery<TResult> queryRequest);
    }
}
