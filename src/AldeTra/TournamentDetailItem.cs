/*
 * Shows one tournament participant's position, team, formatted prize money and country flag;
 * ClearData blanks the texts and hides the flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
public class TournamentDetailItem : MonoBehaviour {
	
	
	public Text TopPosition;
	public Image Flag;
	public Text Team;
	public Text Prize;

	public void SetData(UsersInTournamentVO user){
		TopPosition.text = user.pos.ToString();
		Team.text = user.name;
		Prize.text = StringUtil.FormatCredits(user.prizemoney); 
		// ClearData hides the flag, so it is shown again here.
		Flag.gameObject.SetActive(true);
		Flag.sprite = Core.main.gameData.GetFlagByCode(user.code);
   	}

   	public void ClearData(){
   		TopPosition.text = string.Empty;
		Team.text = string.Empty;
		Prize.text = string.Empty;
		Flag.gameObject.SetActive(false);
   	}
   }
}
