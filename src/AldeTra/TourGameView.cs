/*
 * Displays one tournament game: two clubs with names, flags and scores, score backgrounds coloured
 * by game state, and bracket lines to the two games that fed into it. SetData stores the
 * TourGameVO, fills the widgets, caches the RectTransform and both score background Images, plays
 * a scale animation and applies the state. UpdateScore and UpdateState then change both the stored
 * data and the widgets. UpdateState uses the background Images cached in SetData, so SetData must
 * come first. DrawLine is a coroutine that adds four line images, once per view.
 */
using UnityEngine;
using System.Collections;
using AldeTra.Interfaces;
using UnityEngine.UI;

namespace AldeTra
{
	public class TourGameView : MonoBehaviour
	{
		[Header("Team 1")]
		public Text club1;
		public Text score1;
		public Image flag1;
		public Transform scoreBg1;

		[Space(2)]
		[Header("Team 2")]
		public Text club2;
		public Text score2;
		public Image flag2;
		public Transform scoreBg2;

		public Color wincolor;
		public Color loseColor;
		public Color gameColor;

		/// <summary>
		/// Views of the earlier games that feed into this one.
		/// </summary>
		public TourGameView PrevGame1 {get;set;}
		public TourGameView PrevGame2 {get;set;}
		TourGameVO _data;
		RectTransform _rect;
		[SerializeField]
		bool _linesDrawn;

		Image _scoreBgImage1;
		Image _scoreBgImage2;

		public void SetData(TourGameVO data) {
			
			_data = data;

			// A null or empty club name shows "BYE".
			club1.text = string.IsNullOrEmpty (_data.user_1.club_name) ? "BYE" : _data.user_1.club_name;
			club2.text = string.IsNullOrEmpty (_data.user_2.club_name) ? "BYE" : _data.user_2.club_name;

			// Max(1, …) turns country ids of 0 or below into flag 1.
			flag1.sprite = Core.main.gameData.GetFlagById( Mathf.Max(1, _data.user_1.id_country) );
			flag1.SetNativeSize();

			flag2.sprite = Core.main.gameData.GetFlagById( Mathf.Max(1, _data.user_2.id_country )  );
			flag2.SetNativeSize ();

			gameObject.name = "game_" + _data.id_game;

			score1.text = _data.user_1.score.ToString ();
			score2.text = _data.user_2.score.ToString ();

			if (!_rect) {
				_rect = GetComponent<RectTransform> ();
			}

			if (!_scoreBgImage1) {
				_scoreBgImage1 = scoreBg1.GetComponent<Image> ();
			}

			if( !_scoreBgImage2 ) {
				_scoreBgImage2 = scoreBg2.GetComponent<Image> ();
			}

			transform.ScaleAnim (.4f, 1.2f, 1f, LeanTweenType.easeOutBounce);

			UpdateState( _data.state );
		}


		public void UpdateScore1 (int score) {
			UpdateScore( _data.user_1.id, score);
		}


		public void UpdateScore2 (int score) {
			UpdateScore( _data.user_2.id, score);
		}
			

		/// <summary>
		/// Any id that does not match user_1 is treated as user_2.
		/// </summary>
		public void UpdateScore(int user, int score) {

			if (_data.user_1.id == user) {
				_data.user_1.score = score;
				score1.text = score.ToString ();

				scoreBg1.ScaleAnim( 1.2f, 2.5f, 1f, LeanTweenType.easeOutBounce );

			} else {
				_data.user_2.score = score;
				score2.text = score.ToString ();
				scoreBg2.ScaleAnim( 1.2f, 2.5f, 1f, LeanTweenType.easeOutBounce );
			}
		}


		public void UpdateState (string state) {

			_data.state = state;
			// States other than the ones handled here leave the colours unchanged.
			switch (state) {
			case "started":

					_scoreBgImage1.color = gameColor;
					_scoreBgImage2.color = gameColor;

				break;

			// A draw leaves winner at 0, so both sides get the win colour.
			case "ended": case "canceled":

					int winner = 0;

					if (_data.user_1.score > _data.user_2.score) {
						winner = 1;
					} else if (_data.user_1.score < _data.user_2.score) {
						winner = 2;
					}

					// Each side gets the lose colour only when the other side won.
					_scoreBgImage1.color = winner == 2 ? loseColor : wincolor;
					_scoreBgImage2.color = winner == 1 ? loseColor : wincolor;


				break;
			}
		}



		public string IdGame { get { return _data.id_game;}}

		public TourGameVO Data {get{ return _data; }}

		/// <summary>
		/// game1 and game2 are shifted by this view's localPosition so that they become relative to
		/// it. Each yield lets a frame pass between adding a line image and shaping it.
		/// </summary>
		public IEnumerator DrawLine(Vector3 game1, Vector3 game2, Color col, string label) {

			// The flag is set before any drawing and is serialized, so later calls only yield
			// once.
			if (!_linesDrawn) {
				_linesDrawn = true;

				if (!_rect) {
					_rect = GetComponent<RectTransform> ();
				}

				Vector3 pos = transform.localPosition;

				game1.x -= pos.x;
				game1.y -= pos.y;

				game2.x -= pos.x;
				game2.y -= pos.y;

				float halfWidth = _rect.sizeDelta.x * .5f;
				float halfHeight = _rect.sizeDelta.y * .5f;

				//offset
				float angle = 0f;

				// With angle at 0 the tangent is 0, so skew is 0 and the vertical joins stand
				// straight.
				float skew = Mathf.Tan (Mathf.Deg2Rad * angle) * ((game2.y - game1.y) * .5f);

				float lineH = 5f;


				// Each earlier game's point moves right by a full width and down by half a height.
				// With pos (0, 0), a 200x80 rect and game1 at (-300, 100), game1 becomes (-100,
				// 60).
				game1.x += halfWidth * 2f;
				game1.y -= halfHeight;
				game2.x += halfWidth * 2f;
				game2.y -= halfHeight;

				// x is half of game1's shifted x, so in the example midPoint.x is -50, halfway
				// between that point and this view's origin.
				Vector3 midPoint = new Vector3 (game1.x * .5f, pos.y - halfHeight, 0f);


				// pt1 and pt2 sit at the midpoint x, at each earlier game's height. Segments one
				// and two run from the earlier games to those points, and segment three joins
				// them.
				Vector3 pt1 = new Vector3 (midPoint.x - skew, game1.y,0f);

				Image img = Factory.GetImageObject();
				img.transform.SetParent( transform, false );
				img.transform.localScale = Vector3.one;
				yield return null;
				img.gameObject.name = label + "_" + gameObject.name + "-pt1";
				img.GetComponent<RectTransform> ().DrawLine( game1, pt1, lineH );
				// As the first sibling, each line draws behind the game's own widgets.
				img.transform.SetAsFirstSibling();
				img.color = col;


				Vector3 pt2 = new Vector3 (midPoint.x + skew, game2.y, 0f);

				img = Factory.GetImageObject();
				img.transform.SetParent( transform, false );
				img.transform.localScale = Vector3.one;
				yield return null;
				img.gameObject.name = label + "_" + gameObject.name + "-pt2";
				img.GetComponent<RectTransform> ().DrawLine( game2, pt2, lineH );
				img.transform.SetAsFirstSibling();
				img.color = col;



				img = Factory.GetImageObject();
				img.transform.SetParent( transform, false );
				img.transform.localScale = Vector3.one;
				yield return null;
				img.gameObject.name = label + "_" + gameObject.name + "-pt3";
				img.GetComponent<RectTransform> ().DrawLine( pt1, pt2, lineH );
				img.transform.SetAsFirstSibling();
				img.color = col;


				// The last segment runs at half a height down, from the midpoint x to this view's
				// x of 0, linking the join to this game.
				pt2 = Vector3.zero;
				pt2.y = -halfHeight;

				pt1 = midPoint;
				pt1.y = -halfHeight;

				img = Factory.GetImageObject();
				img.transform.SetParent( transform, false );
				img.transform.localScale = Vector3.one;
				yield return null;
				img.gameObject.name = label + "_" + gameObject.name + "-pt3";
				img.GetComponent<RectTransform> ().DrawLine( pt1, pt2, lineH );
				img.transform.SetAsFirstSibling();
				img.color = col;

			}
			yield return null;
		}
	}
}
