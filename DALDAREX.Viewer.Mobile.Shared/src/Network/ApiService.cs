/*
 * Sends JSON REST requests through one RestClient bound to the base URL and routes each outcome to
 * the caller's success action, the log, or throttled alerts. Get and Post funnel into MakeRequest,
 * which checks connectivity, logs the call with the password masked, builds the request, lets
 * OnBeforeRequestExecuted adjust it, and passes the response to HandleResponse. HandleResponse
 * sorts out null bodies, 401/403, other failing statuses and deserialization errors before calling
 * the success action and then OnRequestSuccess. The virtual On* hooks are the extension points;
 * their defaults alert through ShowThrottledMessage, whose timestamps are static and shared by
 * every instance.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Serialization;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Logging;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using Xamarin.Essentials;

namespace DALDAREX.Viewer.Mobile.Shared.Network
{
    public class ApiService : ISoapApiService, IApiService, IWebApiService
    {
        private readonly string apiUrl;
        private readonly RestClient client;
	    private readonly IAlertView alertView;
	    private readonly ILogger logger;
        /// <summary>
        /// Static, so these three timestamps throttle alerts across every ApiService instance;
        /// lastErrorDate is shared by null responses, exceptions and error status codes.
        /// </summary>
        private static DateTime? lastReachabilityDate = null;
        private static DateTime? lastUnauthorizedDate = null;
        private static DateTime? lastErrorDate = null;
	    /// <summary>
	    /// Raised by OnRequestError with the failing response, for failing statuses other than 400,
	    /// 401 and 403, and for each JSON deserialization error.
	    /// </summary>
	    public event EventHandler<IRestResponse> ErrorReceived;

        public ApiService(string apiUrl, IAlertView alertView, ILogger logger)
        {
            this.apiUrl = apiUrl;
			this.alertView = alertView;
			this.logger = logger;
            client = new RestClient(apiUrl);
        }

        #region Rest
        public Task Get<TResult>(string endpoint, Action<TResult> successAction = null, CancellationToken cancellationToken = default(CancellationToken), params Parameter[] parameters)
        {
            return MakeRequest<TResult>(endpoint, Method.GET, null, successAction, cancellationToken, parameters);
        }

        public Task Post(string endpoint, object data, Action successAction = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Using object as TResult lets HandleResponse call the wrapped action even when the
            // body deserializes to null.
            return MakeRequest<object>(endpoint, Method.POST, data, (x) => successAction?.Invoke(), cancellationToken);
        }

        public Task Post<TResult>(string endpoint, object data, Action<TResult> successAction = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return MakeRequest(endpoint, Method.POST, data, successAction, cancellationToken);
        }

        private async Task MakeRequest<TResult>(string endpoint, Method method, object data, Action<TResult> successAction = null, CancellationToken cancellationToken = default(CancellationToken), Parameter[] parameters = null)
        {
            var dataString = JsonConvert.SerializeObject(data);

            // No network means no request and no log entry; only the throttled offline alert is
            // shown and the task completes normally.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                OnHostNotReachable();
                return;
            }
            
            logger.Log($"Making {method} request to: {apiUrl}{endpoint}{FormatParameters(parameters)}{(FormatData(dataString))}");

            var request = new RestRequest(endpoint, method) { RequestFormat = DataFormat.Json };

            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    request.Parameters.Add(parameter);
                }
            }

            if (data != null)
            {
                request.AddBody(data);
            }

            // Overrides can still change the request here, after parameters and body are attached.
            OnBeforeRequestExecuted(request);

            IRestResponse response = null;
            try
            {
                // Exceptions thrown while sending are handled here and not rethrown, so the
                // caller's task completes without error and successAction is never called.
                response = await client.ExecuteTaskAsync(request, cancellationToken);
            }
            catch (Exception e)
            {
                OnRequestException(e);
                logger.Log(e.Message);
                return;
            }

            HandleResponse(endpoint, request, response, successAction);
        }

        private string CleanseData(string dataString)
        {
            // Masks the password value in the logged JSON. The .* is greedy, so the match runs to
            // the last quote: {"Password":"x","User":"y"} becomes {"Password":"*****"}.
            return Regex.Replace(dataString, "\"Password\":\"(.*)\"", "\"Password\":\"*****\"");
        }

        private string FormatData(string dataString)
        {
            // Serializing a null body yields the text "null", which is treated like an empty
            // string so no data suffix is logged.
            return !String.IsNullOrEmpty(dataString) && dataString != "null" ? $", with data: {CleanseData(dataString)}" : string.Empty;
        }

        private string FormatParameters(Parameter[] parameters)
        {
            // Used only for the log line; parameters Name=a, Value=1 and Name=b, Value=2 give
            // "?a=1&b=2".
            return parameters == null || parameters.Length == 0 ? string.Empty : $"?{String.Join("&", parameters.Select(x => $"{x.Name}={x.Value}"))}";
        }

        private void HandleResponse<TResult>(string endpoint, IRestRequest request, IRestResponse response, Action<TResult> successAction = null)
        {
            // A null response or null RawBytes is logged and reported under the shared error
            // throttle, without raising ErrorReceived.
            if (response == null)
            {
                logger.LogError($"Response is null to {apiUrl}{endpoint}.");
                ShowThrottledMessage(ref lastErrorDate, "An error has occurred while processing your request. Please check your internet connectivity and try again later.");
                return;
            }

            if (response.RawBytes == null)
            {
                logger.LogError($"Response.RawBytes is null to {apiUrl}{endpoint}.");
                ShowThrottledMessage(ref lastErrorDate, "An error has occurred while processing your request. Please try again later.");
                return;
            }

            var resultString = System.Text.Encoding.UTF8.GetString(response.RawBytes, 0, response.RawBytes.Length);

            logger.Log($"Request complete to {apiUrl}{endpoint}. Status code: {response.StatusCode}");

            // 401 and 403 go only to OnRequestUnauthorized; ErrorReceived is not raised and
            // successAction is not called.
            if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized)
            {
                logger.Log(resultString);
                OnRequestUnauthorized();
                return;
            }

            if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.Created)
            {
                logger.Log(resultString);

                // 400 is the one failing status that falls through to deserialization, so a Bad
                // Request body can still reach successAction and OnRequestSuccess.
                if (response.StatusCode != HttpStatusCode.BadRequest)
                {
                    OnRequestError(response);
                    return;
                }
            }

	        if(resultString == null)
	        {
		        return;
	        }

	        TResult result;
	        var deserializationFailed = false;

            // Asking for byte[] returns the raw body untouched, skipping JSON entirely.
            if (typeof(TResult) == typeof(byte[]))
            {
                result = (TResult)(object)response.RawBytes;
            }
            else
            {
                result = JsonConvert.DeserializeObject<TResult>(resultString, new JsonSerializerSettings()
                {
                    Error = (sender, args) =>
                    {
                        // Marking the error handled stops Json.NET from throwing. Each error
                        // raises OnRequestError again, so one bad body can fire ErrorReceived
                        // several times, and the partial result is not passed on.
                        args.ErrorContext.Handled = true;
                        deserializationFailed = true;
                        OnRequestError(response);
                    }
                });
            }

	        // An empty or "null" body deserializes to null, so successAction is skipped even on
	        // 200, except for a plain post, which reads no result.
	        if((result != null || typeof(TResult) == typeof(object)) && !deserializationFailed)
	        {
		        // Runs before the OnRequestSuccess hook, so an exception from the caller's action
		        // skips the hook and faults the returned task.
		        successAction?.Invoke(result);
		        OnRequestSuccess(request, result);
	        }
        }

        /// <summary>
        /// Virtual hooks with empty or permissive defaults; subclasses override them to change
        /// request setup, success handling and failure alerts.
        /// </summary>
        public virtual void OnBeforeRequestExecuted(IRestRequest request)
        {
        }

        public virtual bool ResponseIsValid(string resultString)
        {
            return true;
        }

        public virtual void OnRequestSuccess<TResult>(IRestRequest request, TResult result)
        {
        }

        public virtual void OnHostNotReachable()
        {
            ShowThrottledMessage(ref lastReachabilityDate, "You are currently offline, and we could not retrieve your data. Please check your Internet connection and try reloading.");
        }

        public virtual void OnRequestException(Exception e)
        {
            ShowThrottledMessage(ref lastErrorDate, "An error has occurred while processing your request. Please try again later.");
            logger.LogException(e);
        }

        /// <summary>
        /// Raises ErrorReceived first, so subscribers see every call even when the alert below is
        /// throttled away.
        /// </summary>
        public virtual void OnRequestError(IRestResponse response)
        {
            ErrorReceived?.Invoke(this, response);
            ShowThrottledMessage(ref lastErrorDate, "An error has occurred while processing your request. Please try again later.");
            var errMsg = $"Rest Call Exception: {response.StatusDescription}. Requesting URL: {response.ResponseUri}";
            logger.LogError(errMsg);
        }

        public virtual void OnRequestUnauthorized()
        {
            ShowThrottledMessage(ref lastUnauthorizedDate, "You do not have access to perform this request. Please contact your administrator and try again.");
        }

        public void ShowThrottledMessage(ref DateTime? dateToCheck, string message)
        {
            // Shows the alert only if this timestamp is unset or more than 2 seconds old: after an
            // alert at t = 0 s, a call at 1 s is dropped and one at 3 s is shown and resets the
            // time.
            if (dateToCheck == null || dateToCheck.Value.AddSeconds(2) < DateTime.Now)
            {
	            alertView.ShowError(message, "OK");
                // The ref parameter writes back into the static field the caller passed, so each
                // throttle category keeps its own timestamp.
                dateToCheck = DateTime.Now;
            }
        }
        #endregion
    }
}
