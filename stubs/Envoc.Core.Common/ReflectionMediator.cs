// Stand-in for the maker's common library (Envoc.Core.Common): a mediator that finds the handler
// closed over the request's runtime type through the container delegate and runs it.
using System;
using Envoc.Core.Common.Commands;
using Envoc.Core.Common.Queries;

namespace Envoc.Core.Common.Mediator
{
    public class ReflectionMediator
    {
        private readonly Func<Type, object> getHandler;

        public ReflectionMediator(Func<Type, object> getHandler)
        {
            this.getHandler = getHandler;
        }

        public CommandResultBase Execute(ICommand command)
        {
            return (CommandResultBase)this.Invoke(typeof(ICommandHandler<>).MakeGenericType(command.GetType()), command);
        }

        public CommandResultBase<TResult> Execute<TResult>(ICommand<TResult> command)
        {
            return (CommandResultBase<TResult>)this.Invoke(typeof(ICommandHandler<,>).MakeGenericType(command.GetType(), typeof(TResult)), command);
        }

        public TResult Request<TResult>(IQuery<TResult> query)
        {
            return (TResult)this.Invoke(typeof(IQueryHandler<,>).MakeGenericType(query.GetType(), typeof(TResult)), query);
        }

        private object Invoke(Type handlerType, object request)
        {
            var handler = this.getHandler(handlerType);
            try
            {
                return handlerType.GetMethod("Execute").Invoke(handler, new[] { request });
            }
            catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
