// Stand-in for the maker's common library (Envoc.Core.Common), which no registry serves:
// the command contracts and results the app's handlers and mediator use.
using System.Collections.Generic;
using System.Linq;

namespace Envoc.Core.Common.Commands
{
    public interface ICommand
    {
    }

    public interface ICommand<TResult>
    {
    }

    public interface ICommandHandler<TCommand> where TCommand : ICommand
    {
        CommandResultBase Execute(TCommand command);
    }

    public interface ICommandHandler<TCommand, TResult> where TCommand : ICommand<TResult>
    {
        CommandResultBase<TResult> Execute(TCommand command);
    }

    public class CommandError
    {
        public string PropertyName { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class CommandResultBase
    {
        private List<CommandError> errors = new List<CommandError>();

        public List<CommandError> Errors
        {
            get => this.errors;
            set => this.errors = value ?? new List<CommandError>();
        }

        public bool HasErrors => this.Errors.Any();
    }

    public class CommandResultBase<T> : CommandResultBase
    {
        public T Result { get; set; }
    }
}
