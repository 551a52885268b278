/*
 * Sends one POST request with form fields through BestHTTP and turns the outcome into an
 * APIResponseModel for the caller. The loading indicator is switched on before sending and off as
 * soon as the response handler runs. For each handled state the model goes to callback first, then
 * Succes or Fail is reported through onEnded. Failures also show a notification and carry an error
 * code and message in the model. Fields are copied from the parallel name and value lists just
 * before Send.
 */
using System;
using BestHTTP;
using UnityEngine;

namespace AldeTra
{
    public class Api
    {
        /// <summary>
        /// Absolute address that every call posts to; it is passed to new Uri, so it must be set
        /// before doCall.
        /// </summary>
        public string HostURL;

        #region DO_CALL

        [Obsolete("Method is deprecated, please use MossPQ instead.")]
        public void doCall(APIParameters parameters, Action<APIResponseModel> callback, Action<ApiResponseResult> onEnded)
        {
            Log.doLog("[API] doCALL : ");
            Log.doLog(parameters.ToString());

            Core.main.loading.on();
            var request = new HTTPRequest(new Uri(HostURL), HTTPMethods.Post, (req, resp) =>
            {
                // Starts as an empty model so failure branches and an unparsable body still yield
                // a non-null result.
                APIResponseModel result = new APIResponseModel();
                Log.doLog("[API] RESPONSE : "+(resp != null ? resp.DataAsText : null));
                Core.main.loading.off();
                // States not listed below, if reached, leave both callback and onEnded uncalled.
                switch (req.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        // Only a finished request has a response here; IsSuccess decides between
                        // the success and HTTP-error branches.
                        if (resp.IsSuccess)
                        {

                            // An empty body still reaches callback and onEnded as Succes, with a
                            // default model whose raw is null.
                            if (string.IsNullOrEmpty(resp.DataAsText))
                            {
                                Log.doLog("API RESPONSE IS EMPTY! Can't parse!");
                            }
                            else
                            {
                                // FromJson builds a new object, so raw is set afterwards; if
                                // parsing throws, the empty model from above is kept and still
                                // gets raw.
                                try { result = JsonUtility.FromJson<APIResponseModel>(resp.DataAsText); }
                                catch (ArgumentException) { Log.doLog("API RESPONSE IS NOT JSON! Can't parse!"); }
                                result.raw = resp.DataAsText;
                            }
                            
                            if (callback != null)
                                callback(result);
                            
                            // Succes here reflects the transport only; the model's code is not
                            // checked.
                            if(onEnded != null)
                                onEnded(ApiResponseResult.Succes);
                        }
                        else
                        {
                            // HTTP-level error: the status code goes into msg and any body into
                            // raw, so callers can still inspect the server's reply.
                            Core.notify.ShowWithNoOverlay(NotifyType.Error, "CALL ERROR",
                                resp.StatusCode + ":" + resp.Message, 3f);
                            Log.doLog("CALL ERROR" + resp.StatusCode + ":" + resp.Message);
                            result.code = APIResponseCode.Error;
                            result.msg = resp.StatusCode.ToString();
                            result.raw = resp.DataAsText;
                            if (callback != null)
                                callback(result);
                            
                            if(onEnded != null)
                                onEnded(ApiResponseResult.Fail);
                        }
                        break;

                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        // Error, Aborted and both timeout states share one shape: notify, log, set
                        // code Error with a localized msg, empty raw, then callback and Fail.
                        Core.notify.Show(NotifyType.Error, "API ERROR", Core.locale["system_request_error"], 3f);
                        Log.doLog(req.Exception != null ? req.Exception.Message + "\n" + req.Exception.StackTrace : "No Exception");
                        result.code = APIResponseCode.Error;
                        result.msg = Core.locale["system_request_error"];
                        result.raw = string.Empty;
                        if (callback != null)
                            callback(result);
                        if(onEnded != null)
                            onEnded(ApiResponseResult.Fail);
                        break;

                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        Core.notify.Show(NotifyType.Error, "CALL ERROR", Core.locale["system_connection_aborted"], 3f);
                        Log.doLog("Connection aborted: " + (req.Exception != null ? req.Exception.Message : "No Exception"));
                        result.code = APIResponseCode.Error;
                        result.msg = Core.locale["system_connection_aborted"];
                        result.raw = string.Empty;
                        if (callback != null)
                            callback(result);
                        if(onEnded != null)
                            onEnded(ApiResponseResult.Fail);
                        break;

                    // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        Core.notify.Show(NotifyType.Error, "CALL ERROR", Core.locale["system_connection_timeout"], 3f);
                        Log.doLog("Connection timedout: " + (req.Exception != null ? req.Exception.Message : "No Exception"));
                        result.code = APIResponseCode.Error;
                        result.msg = Core.locale["system_connection_timeout"];
                        result.raw = string.Empty;
                        if (callback != null)
                            callback(result);
                        if(onEnded != null)
                            onEnded(ApiResponseResult.Fail);
                        break;
                    
                    // The request didn't finish in the given time.
                    case HTTPRequestStates.TimedOut:
                        // TimedOut reuses the connection-timeout text, so users see the same
                        // message for both kinds of timeout.
                        Core.notify.Show(NotifyType.Error, "CALL ERROR", Core.locale["system_connection_timeout"], 3f);
                        Log.doLog("Request timedout: " + (req.Exception != null ? req.Exception.Message : "No Exception"));
                        result.code = APIResponseCode.Error;
                        result.msg = Core.locale["system_connection_timeout"];
                        result.raw = string.Empty;
                        if (callback != null)
                            callback(result);
                        if(onEnded != null)
                            onEnded(ApiResponseResult.Fail);
                        break;
                }
            });
            
            // Names and values are read by the same index, so FieldValues must be at least as long
            // as FieldNames.
            for (int i = 0; i < parameters.FieldNames.Count; i++)
            {
                request.AddField(parameters.FieldNames[i],parameters.FieldValues[i]);
            }
            // Send queues the request; the handler above runs later, when BestHTTP reports the
            // request's outcome.
            request.Send();
        }

        #endregion
    }
}
