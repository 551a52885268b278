/*
 * Museum response. dataToIntArray copies each entry's id in order; data must be non-null, and
 * empty data yields an empty array.
 */
using System;
namespace AldeTra
{
    [Serializable]
	public class MuseumResponseVO
    {
		public int code;
		public MuseumVO[] data;
		
		public int[] dataToIntArray() {
			int[] _return = new int[data.Length];
			for (int i = 0; i < data.Length; i++) {
				_return[i] = data[i].id;
			}
			return _return;
		}
    }
	 
	[Serializable]
	public class MuseumVO {
	public int id;
	}
}
