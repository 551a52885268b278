/*
 * Profile update payload with every field held as a string, including the country and logo ids.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class UserProfileVO
    {
        public string method;
		public string name;
		public string email;
		public string password;
		public string club_name;
		public string id_country;
		public string id_logo;
		public string biography;

	}
}
