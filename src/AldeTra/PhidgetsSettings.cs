/*
 * Component holding Phidgets board address, port, reconnect time and minimum values.
 */
using System;
using UnityEngine;
namespace AldeTra {
[Serializable]
public class PhidgetsSettings : MonoBehaviour  {
	public string BoardIp;
	public int BoardPort;
	public float ReconnectTime;
	public int[] MinValues;
}
}
