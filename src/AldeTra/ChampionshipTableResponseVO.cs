/*
 * Championship table response: a status code plus the table data.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class ChampionshipTableResponseVO {
		public int code;
		public ChampionTableVO data;
	}
}
