/*
 * Shows a message row with date, club and subject, coloured by whether the message has been read.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
public class MessageListItem : ListItem {
    
    public Color Highlight; 
    public Color Normal;
    public Text Date;
    public Text From;
    public Text Subject;

    public override void SetData (object data, Color stripeColor){
		base.SetData(data, stripeColor);
		MessageVO vo = data as MessageVO;

		UpdateRead(vo.read);
		
		Date.text = DateUtil.GetNewsDate(vo.date);
		From.text = vo.club_name;
		Subject.text = vo.subject;
	}

	public void UpdateRead(string read){
		
		// Only the exact string "1" counts as read; any other value, null included, uses
		// Highlight.
		Color c = read == "1" ? Normal : Highlight;
		Subject.color = c;
		From.color = c;
		Date.color = c;
		
	}
}
}
