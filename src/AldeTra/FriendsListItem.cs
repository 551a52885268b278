/*
 * Shows one friend row (name, club, points and country flag) and raises OnSendMessage with the
 * row's data when its contact button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace AldeTra {
public class FriendsListItem : ListItem {

    public Text User, Team, Position;
    public Image flag;
    public Button contactButton;
    public Action <OpponentVO> OnSendMessage;

    void OnEnable(){
    	contactButton.onClick.AddListener(
    		()=>{
    			if(OnSendMessage != null){
    				OnSendMessage(_data as OpponentVO);
    			}
    		}
			);
    }

    void OnDestroy(){
    	OnSendMessage = null;
    }

    public override void SetData (object data, Color stripeColor){
		base.SetData(data, stripeColor);
		OpponentVO vo = data as OpponentVO;

		User.text = vo.name;
		Team.text = vo.club_name;
		Position.text = vo.points;
		flag.sprite = Core.main.gameData.GetFlagById(vo.id_country);
		flag.SetNativeSize();

	}
	
}
}
