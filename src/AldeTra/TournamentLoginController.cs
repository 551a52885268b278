/*
 * Shows and hides a tournament password popup by toggling this game object. The password field is
 * cleared each time it is shown or hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
public class TournamentLoginController : MonoBehaviour
{
    public InputField password;
    public GameObject PopUp;

    public void OnOkClick_Handler()
    {
        
    }
	
    public void OnCancelClick_Handler()
    {
        
    }

	public void Hide()
    {
        password.text = string.Empty;
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        password.text = string.Empty;
        this.gameObject.SetActive(true);
    }
}
}
