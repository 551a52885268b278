/*
 * Stadium upgrade response; sucess means code 0, and data holds the new capacity, credits and
 * stadium ids.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class StadiumUpdateResponseVO
	{
		public int code;
		public StadiumDataVo data;
		public bool sucess {
			get { return code == 0 ?  true : false; }
		}
		
	}
	[Serializable]

	public class StadiumDataVo {
		public int stadium_capacity;
		public int credits;
		public int id_stadium;
		public int id_stadium_addon;
		public int seats;

		public override string ToString ()
		{
			// Capacity 5000 and credits 120 give {
			// "stadium_capacity":5000,"credits":120,"id_stadium":"1"}. The id_stadium value is
			// fixed text, and seats is left out.
			return "{ \"stadium_capacity\":"+ stadium_capacity+",\"credits\":" + credits + ",\"id_stadium\":\"1\"}";
		}
	}
}
