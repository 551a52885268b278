/*
 * Team news response: a status code plus an array of news items.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class TeamNewsResponseVO
	{
		public int code;
        public TeamNewsVO[] data;
	}
	
}
