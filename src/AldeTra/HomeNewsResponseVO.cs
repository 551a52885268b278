/*
 * Home news response: a status code plus an array of activity entries.
 */
using System;

namespace AldeTra {
	[Serializable]
	public class HomeNewsResponseVO
	{
		public int code;
		public ActivityVO[] data;
	}
}
