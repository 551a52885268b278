/*
 * Serializable per-environment API host and JSON folder paths, plus a cap on displayed errors.
 */
using UnityEngine;
using System;

namespace AldeTra {
[Serializable]
public class ApiSettings  {
	public string Api_Host_Dev;
	public string Api_Host_Prod;
	public string Api_Host_Local;

	public string Api_Jsons_folder_Dev;
	public string Api_Jsons_folder_Prod;
	public string Api_Jsons_folder_Local;

	public int MaxNumberOfDisplayErrors = 3;
}
}
