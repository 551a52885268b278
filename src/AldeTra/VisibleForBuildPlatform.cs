/*
 * On Awake, deactivates its GameObject unless the running platform is listed in platforms; an
 * empty array leaves it hidden.
 */
using UnityEngine;

namespace AldeTra
{
	public class VisibleForBuildPlatform : MonoBehaviour
	{
		public RuntimePlatform[] platforms;

		// Use this for initialization
		void Awake()
		{
			gameObject.SetActive (false);
			for (int i = 0; i < platforms.Length; i++)
			{
				if (Application.platform == platforms [i])
				{
					gameObject.SetActive (true);
					break;
				}
			}
		}
	}
}
