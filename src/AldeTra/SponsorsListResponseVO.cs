/*
 * Sponsor list response: a status code plus the available sponsors.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class SponsorsListResponseVO
	{
		public int code;
		public SponsorVO[] data;
	}
}
