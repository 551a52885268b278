/*
 * Serializable OSC endpoint and start messages; SetData sets ServerIp or Port by key name and
 * ignores any other key.
 */
using System;
using UnityEngine;

namespace AldeTra {
[Serializable]
public class OSCSettings   {

	public string ServerIp;
	public int Port;
	
	public string[] StartMessages;
	
	public void SetData(string key, string value) {
		switch (key) {
			case "ServerIp":
				ServerIp = value;
				break;
			case "Port":
				// int.Parse throws on text that is not a whole number.
				Port = int.Parse(value);
				break;
			default:
				break;
		}
	}
}
}
