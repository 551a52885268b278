/*
 * Serializable stadium state for a match: id, capacity, sponsor and assistance, with a brace-style
 * ToString for logs.
 */
namespace AldeTra {

	using System;

    [Serializable]
    public class StadiumVO {

		public int id;
		public int capacity;
		public int sponsor;
		public int assistance;

        public StadiumVO() {}

		public override string ToString()
		{
			return "{id:" + id + ", capacity:" + capacity + ", sponsor:" + sponsor + ", assistance:" + assistance + "}";
		}
	}
}
