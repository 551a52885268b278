/*
 * Builds a jar URL prefix for the app's bundled assets folder from Application.dataPath.
 */
using UnityEngine;

public class GKUtils
{
	public GKUtils() {}

    public static string StreamingFolder {
        get { return "jar:file://" + Application.dataPath + "!/assets/"; }
    }
}
