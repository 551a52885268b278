/*
 * Serializable socket endpoints per environment plus keep-alive and prefix settings; SetData
 * assigns one field by key name.
 */
using System;
using UnityEngine;

namespace AldeTra {
[Serializable]
public class SocketsSettings{

	public string ServerIp_Prod;
	public string ServerIp_Dev;
	public string ServerIp_Local;
	public int Port_Prod;
	public int Port_Dev;
	public int Port_Local;
	public int KeepAliveTime;
	public int KeepAliveTimeLocal;
	public string KeepAliveMsg = "ping";
	public string GemaCoreNoBroadcastPrefix = "&";

	/// <summary>
	/// Handles only the Prod and Dev IPs and ports and KeepAliveTime; other keys are ignored, and
	/// int.Parse throws on values that are not whole numbers.
	/// </summary>
	public void SetData(string key, string value) {
		switch (key) {
			case "ServerIp_Prod":
				ServerIp_Prod = value;
			break;
			case "Port_Prod":
				Port_Prod = int.Parse(value);
			break;
			case "ServerIp_Dev":
				ServerIp_Dev = value;
			break;
			case "Port_Dev":
				Port_Dev = int.Parse(value);
			break;
			case "KeepAliveTime":
				KeepAliveTime = int.Parse(value);
			break;
			default:
			break;
		}
	}
}
}
