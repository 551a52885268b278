using UnityEngine;

namespace AldeTra
{
/// <summary>
/// Shows or hides the whole loading object through its active state.
/// </summary>
public class Loading : MonoBehaviour {
	
	void Awake () {
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void on(){
		gameObject.SetActive (true);
	}

	public void off(){
		gameObject.SetActive (false);
	}
}
}
