/*
 * Colors a status icon every frame: ColorOn while Core.main.moss reports a server connection,
 * ColorOff otherwise.
 */
using UnityEngine;
using AldeTra;
using UnityEngine.UI;

public class ServerPanel : MonoBehaviour
{
    public Color ColorOn;
    public Color ColorOff;
	public Image StatusIcon;

	void Update ()
	{
		StatusIcon.color = Core.main.moss.HasServerConnection ? ColorOn : ColorOff;
	}
}
