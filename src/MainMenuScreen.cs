/*
 * Empty MonoBehaviour; Awake, Start and Update have no body.
 */
using UnityEngine;

public class MainMenuScreen : MonoBehaviour {
	void Awake () {
		
	}
	
	void Start () {
		
	}
	
	void Update () {
		
	}
}
