/*
 * Appends rows to registos.csv under StreamingAssets: Start keeps the object across scene loads
 * and writes a marker row holding only a timestamp, then each AddData call adds timestamp, name,
 * email and age.
 */
using UnityEngine;
using System.IO;
using System;

public class CSVWriter : MonoBehaviour {
	
	private string _filePath;
	private const string LINE_END = "\n";
	
	private void Start()
	{
		DontDestroyOnLoad (gameObject);
		_filePath = Application.dataPath + "/StreamingAssets/registos.csv";
		File.AppendAllText (_filePath, TimeStamp() + ",,\n");
	}

	public void AddData(string name, string email, string age)
	{
		File.AppendAllText (_filePath, TimeStamp () + "," + name + "," + email + "," + age + LINE_END);
	}

	private string TimeStamp()
	{
		return DateTime.Now.ToString();
	}
}
