/*
 * Past seasons response. dataToStringArray copies the ids in order and needs non-null data.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class PastSeasonsResponseVO {
		public int code;
		public PastSeasonVO[] data;
		
		public string[] dataToStringArray() {
			string[] _return = new string[data.Length];
			for (int i = 0; i < data.Length; i++) {
				_return[i] = data[i].id;
			}
			return _return;
		}
	}
}
