// Stand-in for the maker's common library (Envoc.Core.Common): query contracts.
namespace Envoc.Core.Common.Queries
{
    public interface IQuery<TResult>
    {
    }

    public interface IQueryHandler<TQuery, TResult> where TQuery : IQuery<TResult>
    {
        TResult Execute(TQuery query);
    }
}
