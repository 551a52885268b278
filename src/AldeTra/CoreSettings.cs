/*
 * Serializable application settings that nest the socket, API, Phidgets and OSC settings and
 * resolve endpoints for the current environment. Two flags pick the environment: Debug false
 * selects Prod, Debug true with DebugLocal true selects Local, and Debug true with DebugLocal
 * false selects Dev. ServerIP, ServerPort and the folder properties all make that same choice.
 * Prod and Dev folder URLs are built from the scheme, the chosen server IP and a path, while Local
 * values are returned as given.
 */
using System;
using UnityEngine;
namespace AldeTra {
[Serializable]
public class CoreSettings   {

	public int appVersion = 0;

	public bool DoLogs = true;
	public bool Debug = true;
	public bool DebugLocal = true;
	public int FrameRate;

	public bool IsSecure = false;
	public bool TestBuy = false;

	public float MusicVolume = 1f;
	public float FXVolume = 1f;

	public bool MouseVisibility = true;

	public ActivitySettings Activity;
	public SocketsSettings Sockets;
	public PhidgetsSettings Phidgets;
	public ApiSettings Api;
	public OSCSettings OSC;

	public int dbVersion;
	public int maxHistoryLevels;

	public string sponsorsFolder_Prod;
	public string sponsorsFolder_Dev;
	public string sponsorsFolder_Local;

	public string ServerScheme() {
		return IsSecure ? "wss://" : "ws://";
	}

	public string UrlScheme() {
		return IsSecure ? "https://" : "http://";
	}

	/// <summary>
	/// Reads Sockets, so Sockets must be set; e.g. Debug true and DebugLocal false give
	/// Sockets.ServerIp_Dev, while Debug false gives ServerIp_Prod whatever DebugLocal holds.
	/// </summary>
	public string ServerIP{ 
		get{ return Debug ? DebugLocal ? Sockets.ServerIp_Local : Sockets.ServerIp_Dev : Sockets.ServerIp_Prod; } 
	}

	/// <summary>
	/// Always the Dev address, whatever Debug and DebugLocal hold.
	/// </summary>
	public string DebugIP{ 
		get{ return Sockets.ServerIp_Dev; } 
	}

	public int ServerPort {
		get { return  Debug ? DebugLocal ? Sockets.Port_Local : Sockets.Port_Dev : Sockets.Port_Prod; }
	}

	public string SponsorsFolder {
		get { return Debug ? DebugLocal ? SponsorsFolder_Local : SponsorsFolder_Dev : SponsorsFolder_Prod; }
	}
		
	public string ApiFolder {
		get { return Debug ? DebugLocal ? ApiFolder_Local : ApiFolder_Dev : ApiFolder_Prod; }
	}

	public string JsonsFolder {
		get { return Debug ? DebugLocal ? JsonsFolder_Local : JsonsFolder_Dev : JsonsFolder_Prod; }
	}

	private string SponsorsFolder_Prod
	{
		get { return UrlScheme() + ServerIP + sponsorsFolder_Prod; }
	}

	private string SponsorsFolder_Dev
	{
		get { return UrlScheme() + ServerIP + sponsorsFolder_Dev; }
	}

	/// <summary>
	/// Local folders are used verbatim, with no scheme or server IP prefix.
	/// </summary>
	private string SponsorsFolder_Local
	{
		get { return sponsorsFolder_Local; }
	}

	private string ApiFolder_Prod
	{
		get { return UrlScheme() + ServerIP + Api.Api_Host_Prod; }
	}

	private string ApiFolder_Dev
	{
		get { return UrlScheme() + ServerIP + Api.Api_Host_Dev; }
	}

	private string ApiFolder_Local
	{
		get { return Api.Api_Host_Local; }
	}

	private string JsonsFolder_Prod
	{
		get { return UrlScheme() + ServerIP + Api.Api_Jsons_folder_Prod; }
	}

	private string JsonsFolder_Dev
	{
		get { return UrlScheme() + ServerIP + Api.Api_Jsons_folder_Dev; }
	}

	private string JsonsFolder_Local
	{
		get { return Api.Api_Jsons_folder_Local; }
	}
}
}
