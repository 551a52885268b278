/*
 * Hall of fame entries grouped into played, won and associate lists.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class HallOfFameInnerResponseVO {
		public HallOfFameVO[] played;
		public HallOfFameVO[] won;
		public HallOfFameVO[] associate;
	}
}
