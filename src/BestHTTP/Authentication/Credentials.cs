/*
 * Immutable holder of a user name, password and authentication type; the two-argument constructor
 * sets the type to AuthenticationTypes.Unknown.
 */
namespace BestHTTP.Authentication
{
	public sealed class Credentials
	{
		public AuthenticationTypes Type{ get; private set;}
		public string UserName{ get; private set;}
		public string Password{ get; private set;}

        public Credentials(string userName, string password) : this(AuthenticationTypes.Unknown, userName, password) { }

		public Credentials(AuthenticationTypes type, string userName, string password)
		{
			this.Type = type;
			this.UserName = userName;
			this.Password = password;
		}
	}
}
