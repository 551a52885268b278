/*
 * User data for the messaging layer. ToDictionary returns the three fields as strings under the
 * KEY constants, and clubName and division must be non-null because ToString is called on them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace AldeTra
{
    [Serializable]
    public class PQMossUserVO {
 
		public static readonly string KEY_CLUB_NAME = "clubName";
		public static readonly string KEY_DIVISION = "division";
		public static readonly string KEY_COUNTRY_CODE = "countryCode";

		public int countryCode;
		public string clubName;
		public string division;

		public IDictionary ToDictionary() {
			return new Dictionary<string, string> () { 
					{KEY_COUNTRY_CODE, countryCode.ToString()},
					{KEY_CLUB_NAME, clubName.ToString()},
					{KEY_DIVISION, division.ToString()}
				};
		}

	}
}
