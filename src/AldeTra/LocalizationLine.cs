/*
 * Serializable localization pair of id and text whose string form is just the id.
 */
using System;
using UnityEngine;

namespace AldeTra {
[Serializable]
public class LocalizationLine  {

	public string id;
	public string text;

	public override string ToString () {
		return id;
	}
}
}
