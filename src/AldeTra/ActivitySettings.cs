/*
 * Serializable activity-detection switches (mouse, keyboard) and a timeout value.
 */
using System;

namespace AldeTra {
[Serializable]
public class ActivitySettings {

	public bool Active = true;
	public bool UseMouse = true;
	public bool UseKeyBoard = true;
	public int TimeOut = 10;
	
}
}
