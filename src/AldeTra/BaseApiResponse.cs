/*
 * Carries a response code and message text for an API reply.
 */
namespace AldeTra {
	using UnityEngine;

	public class BaseApiResponse {

		public APIResponseCode code;
		public string msg;

		public BaseApiResponse(){}
	}
}
