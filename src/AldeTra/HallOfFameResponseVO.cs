/*
 * Hall of fame response: a status code plus the grouped entry lists.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class HallOfFameResponseVO {
		public int code;
		public HallOfFameInnerResponseVO data;
	}
}
