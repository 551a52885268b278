/*
 * Shows a tournament row: a signed-up icon, name, start date and buy-in, plus either a prize total
 * or up to three downloaded reward images.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace AldeTra {
public class TournamentListItem : ListItem {

    public Image Icon;
    public Text TournamentName, Start,Prize,Entrance;

    public GameObject rewardPanel;
    public Image prizeHolder1;
    public Image prizeHolder2;
    public Image prizeHolder3;
    public GameObject dummyPanel;

    public override void SetData (object data, Color stripeColor){
		base.SetData(data, stripeColor);
        // Panels are reset first so that a repeated SetData keeps no state from the previous
        // tournament.
        rewardPanel.SetActive(false);
        dummyPanel.SetActive(false);
        Prize.gameObject.SetActive(true);

		TournamentVO vo = data as TournamentVO;
		
		// The icon is fully transparent unless the user is signed up.
		float alpha = vo.signed ? 1 : 0;
		Icon.color = new Color(1, 1, 1, alpha);
		TournamentName.text = vo.name;
		Start.text = DateUtil.GetMultilineDate(vo.gameStart,true);
		Entrance.text = StringUtil.FormatCredits(vo.buyIn);

        // A non-empty prize1 switches the row to reward images; otherwise the prize is buy-in
        // times entrants, e.g. 50 × 8 = 400 before formatting.
        if (vo.prize1 != null && vo.prize1 != string.Empty) {
            rewardPanel.SetActive(true);
            StartCoroutine(LoadRewardImages(vo.prize1, vo.prize2, vo.prize3));
            Prize.gameObject.SetActive(false);
        } else {
            Prize.text = StringUtil.FormatCredits((float)vo.buyIn * vo.usersInTournament);
        }

		gameObject.name = vo.name;
	}

    /// <summary>
    /// The downloads run one after another, each finishing before the next starts.
    /// </summary>
    IEnumerator LoadRewardImages (string prize1Url, string prize2Url, string prize3Url) {
        yield return LoadImageFromUrl (prizeHolder1, prize1Url);
        yield return LoadImageFromUrl (prizeHolder2, prize2Url);
        yield return LoadImageFromUrl (prizeHolder3, prize3Url);
        yield return null;
    }
    IEnumerator LoadImageFromUrl (Image holder, string url) {
        WWW www = new WWW (url);
        yield return www;
        holder.preserveAspect = true;
        // The sprite uses a fixed 125×125 region from the texture's bottom-left corner, with a
        // bottom-left pivot.
        holder.sprite = Sprite.Create(www.texture, new Rect(0, 0, 125, 125), new Vector2(0, 0));

    }
}
}
