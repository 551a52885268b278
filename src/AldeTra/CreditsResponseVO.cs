/*
 * Holds a credit balance, nested inside credit responses.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class CreditsResponseVO {
		public int credits;
	}
}
