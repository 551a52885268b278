/*
 * Shows a team news row with its message and date.
 */
using UnityEngine;
using UnityEngine.UI;


namespace AldeTra {
public class TeamNewsListItem : ListItem {
	
	public Text Title;
	public Text Date;
	public Color SpecialColor;
	public override void SetData (object data, Color stripeColor){
		base.SetData(data, stripeColor);
		TeamNewsVO vo = data as TeamNewsVO;
		Title.text = vo.message;
		Date.text = DateUtil.GetNewsDate(vo.date);

		// Operation -1 gives the title SpecialColor; otherwise the title matches the date's
		// colour.
		Title.color = vo.operation == -1 ? SpecialColor : Date.color;
	}
}
}
