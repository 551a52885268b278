/*
 * Shows a season label; SetData expects a string, and Clear blanks the label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
public class SeasonListItem : ListItem {

	
	public Text Season;
	

	public override void SetData (object data, Color stripeColor){
		base.SetData(data, stripeColor);
		
		// A non-string argument gives null text.
		string str = data as string;
		Season.text = str;
		
	}

	public void Clear(){
		Season.text = string.Empty;
	}
}
}
