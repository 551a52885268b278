/*
 * Holds an AssetsVO array, filled by overwriting this object from JSON.
 */
using UnityEngine;

namespace AldeTra {
public class Assets {
	public AssetsVO[] data;
	public void Load(string data) {
		JsonUtility.FromJsonOverwrite(data, this);
	}
}
}
