/*
 * Internal serializable request that names an opponent by string id.
 */
using UnityEngine;

namespace AldeTra {
	[System.Serializable]
	internal class RequestData
	{
		public string id_opponent;	
	}
}
