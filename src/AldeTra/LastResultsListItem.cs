/*
 * Fills one past-match row, taking the score order, colour and home/away label from the viewing
 * user's side, or blanks the row through Clear.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
public class LastResultsListItem : MonoBehaviour {

    public Image Flag;
    public Text Opponent,Attendance, Score, Location, Type,Date;
    
    public Color WinColor;
    public Color LooseColor;

    

    public void SetData(GameResultVO game, int idUser){
        Flag.gameObject.SetActive(true);
        Flag.sprite = Core.main.gameData.GetFlagById(game.id_country);
        Opponent.text = game.oponent_name;
        // The viewer's goals come first: if user1 scored 2, user2 scored 1 and the viewer is
        // user2, it shows "1 - 2".
        Score.text = (idUser == game.id_user1) ? game.score_user1 + " - " + game.score_user2 : game.score_user2+" - "+ game.score_user1;
        // Anything other than a win by the viewer, draws included, gets LooseColor.
        Score.color = (game.id_winner == idUser) ? WinColor : LooseColor;

        string date = DateUtil.GetDate(game.date);
        // Only dates whose parsed year is after 1970 are kept; any other date becomes empty before
        // ReverseDate.
        date = int.Parse(DateUtil.GetYear(date,0,"-")) > 1970 ? date : string.Empty;
        Date.text = DateUtil.ReverseDate(date);
        Attendance.text = game.spectators.ToString();
        Location.text = idUser == game.id_user1 ? Core.locale["home"] : Core.locale["away"];
        Type.text = MultiLangText.TranslateCapitalize(game.type);
    }

    public void Clear(){
        Flag.gameObject.SetActive(false);
        Attendance.text = string.Empty;
        Type.text = string.Empty;
        Location.text = string.Empty;
        Date.text = string.Empty;
        Score.text = string.Empty;
        Opponent.text = string.Empty;
    }
}
}
