/*
 * League table row. SetData fills position and club stats and enables the button, Clear blanks the
 * row and disables the button, and a click opens the profile popup for the stored user Id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
public class StandingsListItem : MonoBehaviour {

    public int Id;
	public Text Position, TeamName, Played, Wins, Lost, Points;
	public Image Flag;
	Button _button;

    

	public void OnEnable(){
		CacheButton();
	}

    void OnClick(){
    	// Does nothing until Core is set.
    	if(!Core.IsSet){
    		return;
    	}
    	PlayerProfilePopup popup = Core.notify.Show(NotifyType.ProfilePopup) as PlayerProfilePopup;
    	popup.Load(Id, false);

    }

	public void SetData(LeagueTableVO club, int position) {
	
		Id = club.id_user;
		Position.text = position.ToString();
		TeamName.text = club.club_name;
		
		Flag.gameObject.SetActive(true);
		Flag.sprite = Core.main.gameData.GetFlagById(club.id_country);
		Played.text = club.played.ToString();
		Wins.text = club.matches_win.ToString();
		Lost.text = club.matches_lost.ToString();
		Points.text = club.points.ToString();
		CacheButton();
		if(_button){
			_button.interactable = true;
			_button.enabled = true;
		}
   
   	}

   	/// <summary>
   	/// The listener is added only when the button is first cached, so repeated OnEnable, SetData
   	/// and Clear calls never stack handlers.
   	/// </summary>
   	void CacheButton(){
   		if(!_button){
			_button = GetComponent<Button>();
			_button.onClick.AddListener(OnClick);
		}
   	}

   	public void Clear(){
   		CacheButton();
   		// Disabled so an empty row cannot open a profile; Id keeps its last value.
   		if(_button){
   			_button.interactable = false;
			_button.enabled = false;
		}
   		Position.text = string.Empty;
		TeamName.text = string.Empty;
		Flag.gameObject.SetActive(false);
		Played.text = string.Empty;
		Wins.text = string.Empty;
		Lost.text = string.Empty;
		Points.text = string.Empty;
   	}
}
}
