/*
 * Shows a hall-of-fame row with position, club, division, total and a flag looked up by country
 * code.
 */
using UnityEngine;
using UnityEngine.UI;


namespace AldeTra {
public class RankItem : MonoBehaviour {
	
	public Text rank, club, div, value;
	public Image flag;
	
	void Awake () {
		
	}
	void Start () {
		
	}
	void Update () {
		
	}
	
	public void SetData (int position, HallOfFameVO item) {
		// Numbers become text by joining them with an empty string.
		rank.text = position+"";
		club.text = item.club_name;
		div.text = item.id_division+"";
		value.text = item.total+"";
		flag.sprite = Core.main.gameData.GetFlagByCode(item.code);
		
   	
   	}
  
 
}
}
