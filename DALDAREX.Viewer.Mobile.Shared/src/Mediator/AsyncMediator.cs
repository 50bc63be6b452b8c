/*
 * Adds task-returning versions of the reflection mediator's synchronous Execute and Request, using
 * the handler lookup passed to the base constructor.
 */
using System;
using Envoc.Core.Common.Commands;
using Envoc.Core.Common.Mediator;
using System.Threading.Tasks;
using Envoc.Core.Common.Queries;

namespace DALDAREX.Viewer.Mobile.Shared.Mediator
{
	public class AsyncMediator : ReflectionMediator, IAsyncMediator
	{
	    public AsyncMediator(Func<Type, object> getHandler) : base(getHandler)
	    {
	    }

		public Task<CommandResultBase> ExecuteAsync(ICommand commandRequest)
		{
			// The synchronous handler runs on a task started by Task.Factory.StartNew, so any
			// exception it throws surfaces when the returned task is awaited, not at this call.
			return Task.Factory.StartNew(() => this.Execute(commandRequest));
		}

		public Task<CommandResultBase<TResult>> ExecuteAsync<TResult>(ICommand<TResult> commandRequest)
		{
			return Task.Factory.StartNew(() => this.Execute(commandRequest));
		}

		public Task<TResult> RequestAsync<TResult>(IQuery<TResult> queryRequest)
		{
			return Task.Factory.StartNew(() => this.Request(queryRequest));
		}
	}
}
