/*
 * Tournament-end popup showing the finishing position and either a credit prize or a custom reward
 * image downloaded from a URL. With a reward URL, display waits for the download coroutine, which
 * then shows the reward panel, animates and calls Show; otherwise credits and prize image appear
 * at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace AldeTra {
public class TourEndPopup : Popup {

	public Sprite[] prizesSprites;
	public Image prizeImage;
	public Text posText;
	public Text prizeText;

	//custom reward
	public GameObject rewardPanel;
	public Sprite[] positionSprites;
	public Image rewardImg;
	public Image positionImg;

	public void Show(int pos, string prize, string reward, string reward_desc) {
		rewardPanel.SetActive(false);

		AudioManager.PlaySound("tourwin");
		// Activated before StartCoroutine, which Unity refuses on an inactive object.
		gameObject.SetActive(true);

		posText.text = MultiLangText.Translate("prize_" + pos);

		if(reward != null && reward != string.Empty) {
			prizeImage.gameObject.SetActive(false);
			prizeText.gameObject.SetActive(false);
			// pos is 1-based: position 1 uses index 0.
			positionImg.sprite = positionSprites[pos-1];
			StartCoroutine(LoadImageFromUrl(rewardImg, reward));
		} else {
			prizeText.text = StringUtil.FormatCredits(prize);
			prizeImage.sprite = prizesSprites[pos-1];
			prizeImage.SetNativeSize();
			transform.ScaleAnim(0.6f, 1.2f, 1f);
			Show();
		}
	}

	private IEnumerator LoadImageFromUrl(Image holder, string url) {
		WWW www = new WWW(url);
		yield return www;
		holder.preserveAspect = true;
		// The sprite spans the whole texture with a bottom-left pivot.
		holder.sprite = Sprite.Create(www.texture, new Rect(0,0,www.texture.width,www.texture.height), new Vector2(0,0));
		rewardPanel.SetActive(true);
		transform.ScaleAnim(0.6f, 1.2f, 1f);
		Show();
	}
}
}
