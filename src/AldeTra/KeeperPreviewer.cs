/*
 * Variant of the previewer that fills two text lines and then drives a GKAction keeper instead of
 * swapping a sprite. It passes type, id and an equipment id to updateGK, then calls standBy.
 */
using UnityEngine;

namespace AldeTra 
{
	public class KeeperPreviewer : ImagePreviewer
	{
		public GKAction keeper;

		protected override void Init() {

			base.Init ();
		}

		public void SetData(int id, int type, string text1, string text2, int eqId) {

			Id = id;
			// Assumes at least two Text children, which the base class checks and this method does
			// not.
			_texts [0].text = text1;
			_texts [1].text = text2;

			keeper.updateGK (type, id, eqId);
			keeper.standBy ();
		}

		public void SetData(int id, int type, string text1, string text2, string eqId ) {

			int equipmentId = 0;
			// If eqId is not an integer, nothing changes at all, not even Id or the texts.
			if( int.TryParse(eqId, out equipmentId) ) {
				Id = id;
				_texts [0].text = text1;
				_texts [1].text = text2;

				keeper.updateGK (type, id, equipmentId);
				keeper.standBy ();
			}
		}
	}
}
