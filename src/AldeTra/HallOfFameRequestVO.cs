/*
 * Request that selects a hall of fame by table id.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class HallOfFameRequestVO {
		public int id_table;
	}
}
