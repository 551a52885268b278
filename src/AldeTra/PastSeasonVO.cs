/*
 * One past season, identified by a string id.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class PastSeasonVO
    {
        public string id;
	}
}
