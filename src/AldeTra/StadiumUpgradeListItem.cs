/*
 * Shows an upgrade's seats and cost, either from a StadiumAddons object or from two strings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
public class StadiumUpgradeListItem : ListItem {
	
	public Text Upgrade, Cost;

	public override void SetData (object data, Color stripeColor){
		base.SetData(data, stripeColor);
		
		StadiumAddons vo = data as StadiumAddons;
		// For any other data type, the texts keep their earlier values.
		if(vo == null){
			return;
		}
		Upgrade.text = vo.GetSeats();
		Cost.text = vo.GetCost();
	}

	/// <summary>
	/// This overload writes text only and does not call base SetData.
	/// </summary>
	public void SetData(string upgrade, string cost){
		Upgrade.text = upgrade;
		Cost.text = cost;

	}

	public void Clear(){
		Upgrade.text = string.Empty;
		Cost.text = string.Empty;

	}
}
}
