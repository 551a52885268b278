/*
 * Country record whose flag sprite is loaded once from Resources at "flags/" plus the upper-cased
 * code, then cached in flag.
 */
using System;
using UnityEngine;

namespace AldeTra
{
[Serializable]
public class CountryData
{
	public int id;
	public string code;
	public string name;
	public Sprite flag;

	public Sprite LoadFlag()
	{
		if(flag == null)
		{
			// A null or empty code is replaced with "00" before the load.
			if(string.IsNullOrEmpty(code))
				code = "00";

			flag = Resources.Load<Sprite>("flags/"+code.ToUpper());
		}
		
		return flag;
	}
}
}
