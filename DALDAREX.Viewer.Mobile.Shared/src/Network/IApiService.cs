/*
 * Contract for GET and POST calls to an endpoint, where results reach callers through optional
 * success callbacks since each returned task carries no value; every call takes a cancellation
 * token that defaults to none.
 */
using RestSharp;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DALDAREX.Viewer.Mobile.Shared.Network
{
    public interface IApiService
    {
        /// <summary>
        /// RestSharp parameters come last as params, after the optional callback and token.
        /// </summary>
        Task Get<TResult>(string endpoint,
            Action<TResult> successAction = null,
            CancellationToken cancellationToken = default,
            params Parameter[] parameters);

        Task Post(string endpoint,
            object data,
            Action successAction = null,
            CancellationToken cancellationToken = default);

        Task Post<TResult>(
            string endpoint,
            object data,
            Action<TResult> successAction = null,
            CancellationToken cancellationToken = default);
    }
}
