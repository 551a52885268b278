/*
 * Serializable help page record holding an id, img, title and desc.
 */
using System;

namespace AldeTra {
[Serializable]
public class HelpPageVO  {

	public int id;
	public string img;
	public string title;
	public string desc;

}
}
