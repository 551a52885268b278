/*
 * Picks a stadium sprite by level and a crowd sprite by how full the stadium is, using the player
 * from Core.main and capacity figures from gameData. The parameterless BuildStadium uses the
 * player's current level and capacity. The other overload previews an upgrade, switching to the
 * next stadium image once the upgraded capacity passes the next level's minimum.
 */
using UnityEngine;
using UnityEngine.UI;


namespace AldeTra 
{
	public class StadiumPreview : MonoBehaviour 
	{
		public Image Stadium;
		public Image People;

		public Sprite[] PeopleImages;
		public Sprite[] StadiumImages;

		PlayerController _player;
		bool _isInitialized;


		void Start () {
			
			if (_isInitialized) {
				return;
			}

			Init ();
		}


		public void BuildStadium() {
			
			if (!_isInitialized) {
				Init ();
			}
				
			// Levels start at 1, so level 1 uses StadiumImages[0].
			Stadium.sprite = StadiumImages [_player.StadiumLevel - 1];

			// The float cast avoids integer division: 500 associates against a capacity of 1000
			// gives 0.5.
			float stadiumPercentage = (float)_player.Associates/Core.main.gameData.GetMaxStadiumCapacity(_player.StadiumLevel);

			People.sprite = PeopleImages [GetPeopleImage (stadiumPercentage)];

		}


		/// <summary>
		/// This overload does not call Init, so _player must already be set by Start or an earlier
		/// parameterless BuildStadium.
		/// </summary>
		public void BuildStadium(int stadiumId, int upgrade) {

			int cap = Core.main.gameData.GetMaxStadiumCapacity (_player.StadiumLevel);	

			int newCap = _player.StadiumCapacity + upgrade;

			int minCap = Core.main.gameData.GetNextMinStadiumCapacity (_player.StadiumLevel);	
			// Example: a capacity of 900 plus an upgrade of 200 gives 1100. That is above a next
			// minimum of 1000, so the next image is shown and the fill is measured against 1000.
			if( newCap > minCap) {
				stadiumId += 1;
				cap = minCap;
			}

			Stadium.sprite = StadiumImages [stadiumId - 1];

			float stadiumPercentage = (float)_player.Associates/cap;

			People.sprite = PeopleImages [GetPeopleImage (stadiumPercentage)];
		}


		/// <summary>
		/// Below 0.33 gives 0, above 0.66 gives 2, and anything else, including exactly 0.33 or
		/// 0.66, gives 1.
		/// </summary>
		int GetPeopleImage (float stadiumFillPercent)
		{
			int stadiumImage = 1;

			if (stadiumFillPercent < .33f) {
				stadiumImage = 0;
			}
			if (stadiumFillPercent > .66f) {
				stadiumImage = 2;
			}

			return stadiumImage;
		}


		void Init ()
		{
			_player = Core.main.player;
			_isInitialized = true;
		}
	}
}
