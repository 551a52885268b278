/*
 * Credit balance response: a status code plus a nested credits object.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class GetCreditsResponseVO {
		public int code;
		public CreditsResponseVO data;

	}
}
