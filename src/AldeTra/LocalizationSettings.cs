/*
 * Gathers localized texts, help page lists and sentence sets from JSON supplied by a FileManager,
 * then indexes the texts by id. OnCoreLoaded does the loading after a successful FileManager load,
 * merging several localization files into texts and overwriting the help and sentence fields from
 * their own files. The string indexer then reads and writes the resulting dictionary, returning
 * "???" for unknown ids.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace AldeTra {

[Serializable]
public class LocalizationSettings {

	public Action<bool, string> LanguageLoadedEvent;

	public LocalizationLine[] texts;
	private Dictionary<string, string> _dict;

	[SerializeField] private HelpPageVO[] addons_help;

	[SerializeField] private HelpPageVO[] shoes_help;

	[SerializeField] private HelpPageVO[] keeper_help;

	[SerializeField] private HelpPageVO[] start_help;

	[SerializeField] private LocaleVO[] locales;
	
	[SerializeField] private SentencesVO sentences;
	
	private FileManager _fileManager;
	private string _language;

	public LocalizationSettings(FileManager fileManager) {
		_fileManager = fileManager;
	}

	/// <summary>
	/// Acts only on a successful load with coreLoad false, and then detaches itself from
	/// LoadedEvent so the merge runs once.
	/// </summary>
	public void OnCoreLoaded(bool success, bool coreLoad) {
		if(success && !coreLoad) {
			_fileManager.LoadedEvent -= OnCoreLoaded;
			AddJsonFile(_fileManager.Localizations());
			AddJsonFile(_fileManager.HelpLocalizations());
			AddJsonFile(_fileManager.SystemLocalizations());
			// FromJsonOverwrite sets only the fields present in the JSON, so each help file fills
			// its own array and leaves the others untouched.
			JsonUtility.FromJsonOverwrite(_fileManager.AddonsHelp(), this);
			JsonUtility.FromJsonOverwrite(_fileManager.ShoesHelp(), this);
			JsonUtility.FromJsonOverwrite(_fileManager.EquipmentHelp(), this);
			JsonUtility.FromJsonOverwrite(_fileManager.TutorialHelp(), this);
			JsonUtility.FromJsonOverwrite(_fileManager.Sentences(), this);
			// Dictionary
			_dict = new Dictionary<string, string>();
			// On duplicate ids the later line wins, because assignment replaces the earlier value.
			foreach(LocalizationLine line in texts) _dict[line.id] = line.text;
		}
	}

	/// <summary>
	/// Saves the current lines, lets the JSON replace texts, then puts the old lines first and the
	/// new ones after; e.g. 10 existing lines plus a file with 5 give 15.
	/// </summary>
	public void AddJsonFile(string file) {
		List<LocalizationLine> lines = null;
		if(texts!=null && texts.Length > 0) {
			lines = new List<LocalizationLine>(texts);
		}
		JsonUtility.FromJsonOverwrite(file, this);
		if(lines != null) {
			lines.AddRange(texts);
			texts = lines.ToArray();
		}
	}

	/// <summary>
	/// _dict exists only after OnCoreLoaded has run; the setter adds a key or replaces its value.
	/// </summary>
	public string this[string key] {
		get { 
			if(!_dict.ContainsKey(key)) {
				Log.doLog(this + " WARNING: No text for id :" + key);
				return "???";
			}
			return _dict[key];
		}
		set { _dict[key] = value; }
	}

	public HelpPageVO[] AddonsHelp {
		get { return addons_help; }
	}

	public HelpPageVO[] ShoesHelp {
		get { return shoes_help; }
	}

	public HelpPageVO[] EquipmentHelp {
		get { return keeper_help; }
	}

	public HelpPageVO[] TutorialHelp {
		get { return start_help; }
	}

	public SentencesVO Sentences {
		get { return sentences; }
	}
}
}
