/*
 * Request fields that select a championship table by division, page and season.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class ChampionshipTableRequestVO {
		public string id_division;
		public string id_page;
		public string id_season;
	}
}
