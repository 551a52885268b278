/*
 * Shows an activity row with its message and a news-formatted date, after base SetData stores the
 * data and stripe colour.
 */
using UnityEngine.UI;
using UnityEngine;


namespace AldeTra {
public class NewsListItem : ListItem {
	
	public Text Title;
	public Text Date;

	public override void SetData (object data, Color stripeColor){
		base.SetData(data, stripeColor);
		ActivityVO vo = data as ActivityVO;
		Title.text = vo.message;
		Date.text = DateUtil.GetNewsDate(vo.date);
	}
}
}
