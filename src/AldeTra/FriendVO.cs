/*
 * Serializable holder for one friend's user id.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class FriendVO {
		public int id_user;
	}
}
