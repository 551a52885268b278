/*
 * Request for a tour's registered players, by tour id and password.
 */
using System;
namespace AldeTra {
	[Serializable]
	public class TourRegisteredPlayersRequestVO {
		public string id_tour;
		public string password;
	}
}
