/*
 * Purchase check result with text fields valid and code, plus credits.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class IapResponseVO {
		public string valid;
		public string code;
		public int credits;
	}
}
