/*
 * Converts API results and plain values into the command result type used by handlers, and joins
 * command errors into a single message.
 */
using System.Collections.Generic;
using System.Linq;
using DALDAREX.Viewer.Mobile.Shared.Network;
using Envoc.Core.Common.Commands;

namespace DALDAREX.Viewer.Mobile.Shared.Extensions
{
    public static class ResultExtensions
    {
        /// <summary>
        /// Carries the API's validation failures over as command errors.
        /// </summary>
        public static CommandResultBase<T> AsResult<T>(this ApiResult<T> apiResult)
        {
            // Each validation failure keeps its property name and message, and Result is carried
            // over even when there are failures.
            return new CommandResultBase<T>
            {
                Result = apiResult.Result,
                Errors = apiResult.ValidationFailures.Select(x => new CommandError { PropertyName = x.PropertyName, ErrorMessage = x.ErrorMessage }).ToList()
            };
        }

        public static CommandResultBase<T> AsResult<T>(this T result)
        {
            return new CommandResultBase<T> { Result = result };
        }

        public static string ToErrorString(this IEnumerable<CommandError> errors)
        {
            // For example, messages "A" and "B" become "A\nB", and no errors give an empty string.
            return string.Join("\n", errors.Select(x => x.ErrorMessage));
        }
    }
}
