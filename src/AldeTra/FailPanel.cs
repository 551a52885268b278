/*
 * Shows a failure panel whose message depends on the reason text. A reason containing "outdated",
 * in any letter case, shows the outdated-version message and hides every button. Any other reason,
 * including null or empty, shows the incorrect-data message and shows every button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
public class FailPanel : PanelView
{
    PlayerController _player;
    public MultiLangText message;
    public Button[] buttons;

    void Awake()
    {

    }

	void Start()
	{

	}

    public void Show(string msg)
    {
		Log.doLog("FAIL :: " + msg);
		if(!string.IsNullOrEmpty(msg) && msg.ToLower().Contains("outdated")){

			message.key = "outdated_version";
			message.SetTexts();
			for(int i=0; i < buttons.Length; i++){
				buttons[i].gameObject.SetActive(false);
			}
		}else{
			message.key = "incorrect_data";
			message.SetTexts();
			for(int i=0; i < buttons.Length; i++){
				buttons[i].gameObject.SetActive(true);
			}

		}
        Show();
    }

    public override void Show()
    {
        base.Show();
        // Both Show and Hide run the base panel logic first and then switch the GameObject itself
        // on or off.
        gameObject.SetActive(true);
    }

    public override void Hide()
    {
        base.Hide();
        gameObject.SetActive(false);
    }

}
}
