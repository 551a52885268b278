/*
 * MonoBehaviour base that owns a single Api and records the state of the latest call in
 * _lastCallResult: doApiCall sets Calling, and OnResult, handed to Api as its end signal, replaces
 * it with Succes or Fail.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace AldeTra
{
    public class ApiControllerBase : MonoBehaviour
    {
        [SerializeField]
        protected ApiResponseResult _lastCallResult;

        [SerializeField]
        protected int _numErrors;

        private Api _api = new Api();

        /// <summary>
        /// Must run before any doApiCall, since the Api builds its Uri from HostURL, copied here
        /// from Core.settings.ApiFolder.
        /// </summary>
        protected void Setup() {
            _lastCallResult = ApiResponseResult.None;
            _api.HostURL = Core.settings.ApiFolder;
            Log.doLog("Init! "+_api.HostURL);
        }

        /// <summary>
        /// Maps a response code to a call result; codes other than Success and Error become
        /// Unknown.
        /// </summary>
        public void TestCallBack(APIResponseModel response) {
            switch (response.code) {
                case APIResponseCode.Success:
                    _lastCallResult = ApiResponseResult.Succes;
                    break;
                case APIResponseCode.Error:
                    _lastCallResult = ApiResponseResult.Fail;
                    break;
                default:
                    _lastCallResult = ApiResponseResult.Unknown;
                    break;
            }
            
            Log.doLog("Test Response: "+response.msg);
        }

        [Obsolete("Method is deprecated, please use MossPQ instead.")]
        public void doApiCall(APIParameters parameters, [NotNull] Action<APIResponseModel> callback) {
            // Set before the call because OnResult overwrites it when the request ends.
            _lastCallResult = ApiResponseResult.Calling;
            _api.doCall(parameters, callback, OnResult);
        }

        private void OnResult(ApiResponseResult result) {
            _lastCallResult = result;
        }

        /// <summary>
        /// Call without callback
        /// </summary>
        public void doApiCall(APIParameters parameters) {
            _lastCallResult = ApiResponseResult.Calling;
            _api.doCall(parameters, null, OnResult);
        }

        public string HostURL {
            get { return _api.HostURL; }
        }
    }
}
