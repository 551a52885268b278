/*
 * Login request with method, id and token. The static strings such as GUEST and FACEBOOK are not
 * instance fields, so they are not serialized.
 */
using System;
namespace AldeTra {

	[Serializable]
	public class UserLoginVO 
    {

		public static readonly string NORMAL = "normal";
		public static readonly string FACEBOOK = "facebook";
		public static readonly string GUEST = "guest";
		public static readonly string RESET_PASS = "reset_password";
		public static readonly string REGISTER = "register";

		public string method;
		public string id;
		public string token;

	}
}
