/*
 * Picks a random look for the background each time the scene starts. Each cloud is shown or hidden
 * with even odds. One of the first two sky materials is applied. Both of those materials then get
 * new top and bottom colours from their palettes.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SkiesColors
{
	public Color top;
	public Color bottom;
}

namespace AldeTra
{
	public class EnvironmentController : MonoBehaviour
	{
		
		public GameObject[] clouds;

		public Material[] skyTypes;

		public Image sky;

		public SkiesColors[] blueSkies;
		public SkiesColors[] sunsetSkies;

		void Start ()
		{
			GenerateClouds();
		}

		//generates the clouds randomly
		public void GenerateClouds ()
		{
			foreach(GameObject cloud in clouds)
			{
				// The int overload of Random.Range excludes its upper bound, so this gives only 0
				// or 1.
				int generate = Random.Range(0, 2);
				if(generate == 0)
				{
					cloud.SetActive(false);
				}else
				{
					cloud.SetActive(true);
				}
			}

			//chooses a random skytype to display
			sky.material = skyTypes[Random.Range(0, 2)];

			//updates the random colors of the skytypes
			skyTypes[0].SetColor("_topColor", blueSkies[Random.Range(0, blueSkies.Length)].top);
			// Top and bottom use separate random picks, so with three entries a sky could get its
			// top from entry 2 and its bottom from entry 0.
			skyTypes[0].SetColor("_bottom", blueSkies[Random.Range(0, blueSkies.Length)].bottom);

			skyTypes [1].SetColor ("_topColor", sunsetSkies [Random.Range (0, sunsetSkies.Length)].top);
			skyTypes [1].SetColor ("_bottom", sunsetSkies [Random.Range (0, sunsetSkies.Length)].bottom);
		}
	}

}
