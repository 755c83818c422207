/*
 * Builds UI text from localized strings and holds the tables those strings come from. uiLocLine
 * joins its serialized elements (localized keys, literal text, supplied variables and newlines)
 * into one string, writes it to a child Text, and usually disables itself after Start.
 * LocalizationSys keeps two static tables keyed by id, filled by Reload from the languages of the
 * SavedLocalization component: the current language's table, plus the index-0 language's table
 * when that index differs. GetWithKey looks up a key, swaps [INPUT=...] tags for button names and
 * returns the text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System;
using System.Text.RegularExpressions;

public class uiLocLine : MonoBehaviour
{
	[System.Serializable]
	public class Element
	{
		public enum ElmType
		{
			Localized,
			Direct,
			Var,
			Newline
		}

		public ElmType type = ElmType.Localized;
		[LocalizationFieldAttribute]
		public string value = "";
	}

	public Element[] elements;

	/// <summary>
	/// Consumed in order by Var elements; AssignVariables replaces the array and refreshes the
	/// text.
	/// </summary>
	string[] variables = new string[0];

	/// <summary>
	/// frameToUpdate is set from Random.value times 4, giving 0 to 3, or 4 when Random.value is
	/// exactly 1. It sets how many Update calls pass between refreshes.
	/// </summary>
	int frameToUpdate = 0;
	int frame = 0;
	public bool allowDisable = true;
	public bool menuBasedReset = false;
	bool _hasSet = false;

	public void AssignVariables(string[] v)
	{
		variables = v;
		SetLocLine();
	}

	public string GenerateLine()
	{
		string lin = "";
		// Each Var element takes the next variable. Once the variables run out, "$(OOB)" is added
		// and the index stays put, so two Var elements with one variable give the variable, then
		// "$(OOB)".
		int varIndex = 0;
		for (int i = 0; i < elements.Length; i++)
		{
			switch (elements[i].type)
			{
				case Element.ElmType.Localized:
					lin += LocalizationSys.GetWithKey(elements[i].value);
					break;
				case Element.ElmType.Direct:
					lin += elements[i].value;
					break;
				case Element.ElmType.Var:
					if (varIndex >= variables.Length)
						lin += "$(OOB)";
					else
					{
						lin += variables[varIndex];
						varIndex++;
					}
					break;
				case Element.ElmType.Newline:
					lin += '\n';
					break;
			}
		}

		return lin;
	}

	public void SetLocLine()
	{
		UnityEngine.UI.Text textel = GetComponentInChildren<UnityEngine.UI.Text>();
		// Without a Text child, nothing is set and the trigger does not fire.
		if (textel)
		{
			textel.text = GenerateLine();
			TriggerHandler.FireTrigger(this.gameObject, "OnLocalizedLineSet", false, true);
		}
	}

	void Start()
	{
		SetLocLine();
		// Update then stays off unless the component is enabled again; after that it refreshes
		// once and disables itself again.
		if (allowDisable)
			this.enabled = false;

		frameToUpdate = (int)(UnityEngine.Random.value * 4);
	}
	void Update()
	{
		frame++;
		if (frame >= frameToUpdate)
		{
			frame = 0;

			// While a menu is open, this refreshes on every check. Once no menu is open, it
			// refreshes one more time and then returns early until a menu opens again.
			if (menuBasedReset)
			{
				if (MenuStacking.GetInstance() && MenuStacking.GetInstance().IsMenuOpen(null))
					_hasSet = false;

				if (_hasSet)
					return;
				_hasSet = true;
			}

			SetLocLine();
			if (allowDisable)
				this.enabled = false;
		}
	}
}

public static class LocalizationSys
{
	[System.Serializable]
	public class LocElement
	{
		public string id;
		public int lineNum;
		public string character;
		public string lineStr;
		public LocElement() { }
		public override string ToString()
		{
			return id + ", " + lineNum + ", " + character + ", " + lineStr;
		}
	}

	public static string filePathFolder;
	/// <summary>
	/// Sorted by id, so GetWithIndex follows key order rather than file order.
	/// </summary>
	static SortedList<string, LocElement> locData;
	static SortedList<string, LocElement> locData_english;

	static Regex inputRegex;

	static LocalizationSys()
	{
		filePathFolder = Application.dataPath + "/LocalizationData/";
		locData = new SortedList<string, LocElement>();
		locData_english = new SortedList<string, LocElement>();
		// The greedy first group makes the last tag in a line match first, and ProcessInputTags
		// recurses on the text before it. "Press [INPUT=Jump] or [INPUT=Fire]" first yields
		// "Fire", then "Jump".
		inputRegex = new Regex(@"(.*)\[INPUT=(.+)\]+?(.*)");

		// Runs on first access to any member. If no SavedLocalization is found yet, the tables
		// stay empty until Reload is called again, as SavedLocalization.Awake does.
		Reload();
	}
	public static void Reload()
	{
		locData.Clear();
		// The int overload is chosen, so the value indexes SavedLocalization's languages array.
		LoadStatic(MenuMgr.getAndroidLanguage(), locData);

		locData_english.Clear();
		// When the current index is 0, the second table stays empty and GetEnglishLocalizationData
		// returns locData.
		if (MenuMgr.getAndroidLanguage() != 0)
			LoadStatic(0, locData_english);
	}

	public static SortedList<string, LocElement> GetEnglishLocalizationData()
	{
		if (locData_english != null && locData_english.Count > 0)
			return locData_english;
		return locData;
	}
	public static SortedList<string, LocElement> GetCurrentLocalizationData()
	{
		return locData;
	}

	public static int GetCount(SortedList<string, LocElement> dataCnt = null)
	{
		if (dataCnt == null)
			dataCnt = locData;

		return dataCnt.Count;
	}
	public static LocElement GetWithIndex(int ind, SortedList<string, LocElement> dataCnt = null)
	{
		if (dataCnt == null)
			dataCnt = locData;

		// Out-of-range indexes throw ArgumentOutOfRangeException from SortedList.Values.
		return dataCnt.Values[ind];
	}

	public static string[] ConvertFilenameListToLanguageList(string[] fns)
	{
		return fns;
	}
	public static string[] GetLocalizationFileList()
	{
		if (!SavedLocalization.Get)
		{
			return new string[] {};
		}

		var languages = SavedLocalization.Get.languages;
		string[] files = new string[languages.Length];
		// The codes follow the array order, so a position here is the index LoadStatic uses.
		for (int i = 0; i < languages.Length; ++i)
		{
			files[i] = languages[i].code;
		}
		return files;
	}

	public static string GetLanguageFromFile(string fn)
	{
		return fn;
	}
	public static int GetIndexFromLanguage(string lan)
	{
		string[] lanFiles = GetLocalizationFileList();
		for (int i = 0; i < lanFiles.Length; i++)
		{
			if (GetLanguageFromFile(lanFiles[i]) == lan)
				return i;
		}

		// An unknown code falls back to index 0.
		return 0;
	}
	public static string GetLanguageFileByIndex(int ind)
	{
		string[] lanFiles = GetLocalizationFileList();
		if (ind < lanFiles.Length && ind >= 0)
			return lanFiles[ind];
		return lanFiles[0];
	}
	public static string GetCurrentLocFile()
	{
		string[] files = GetLocalizationFileList();
		return PlayerPrefs.GetString("set_lang", "en");
	}
 
	public static void LoadStatic(int id, SortedList<string, LocElement> output = null)
	{
		if (!SavedLocalization.Get)
			return;
		if (output == null)
			output = locData;
		output.Clear();

		// The AndroidTV list is added without a duplicate check, so a repeated id in it throws.
		// The other lists skip ids already present, so earlier platform lists win: an id in both
		// android and elements keeps the android text.
		if (MenuMgr.AndroidTV)
		{
			foreach (var locElement in SavedLocalization.Get.languages[id].androidTV)
			{
				output.Add(locElement.id, locElement);
			}
		}
		else
		{
			foreach (var locElement in SavedLocalization.Get.languages[id].android)
			{
				if (!output.ContainsKey(locElement.id))
				{
					output.Add(locElement.id, locElement);
				}
			}
		}

		foreach (var locElement in SavedLocalization.Get.languages[id].elements)
		{
			if (!output.ContainsKey(locElement.id))
			{
				output.Add(locElement.id, locElement);
			}
		}

		Debug.Log("Load: #" + id + " (" + SavedLocalization.Get.languages[id].code + ") => " + output.Count + " lines");
	}

	public static void LoadStatic(string code, SortedList<string, LocElement> output = null)
	{
		LoadStatic(GetIndexFromLanguage(code), output);
	}

	public static void LoadFile(string filename = "subtitles_en.xml", SortedList<string, LocElement> output = null)
	{
		string fullpath = filePathFolder + filename;
		if (!System.IO.File.Exists(fullpath))
		{
			Debug.Log("File doesn't exist: " + fullpath);
			return;
		}

		if (output == null)
			output = locData;

		output.Clear();
		XmlDocument doc = new XmlDocument();
		// With no resolver, the loader does not fetch external resources such as DTDs referenced
		// by the file.
		doc.XmlResolver = null;
		doc.Load(fullpath);
		XmlNodeList rows = doc.GetElementsByTagName("Row");
		for (int i = 0; i < rows.Count; i++)
		{
			LocElement locL = new LocElement();
			for (int c = 0; c < rows[i].ChildNodes.Count; c++)
			{
				string value = rows[i].ChildNodes[c].InnerText.ToString();

				// Columns are mapped by child position: 0 is the character, 1 the line number, 3
				// the text and 4 the id; other positions are ignored.
				switch (c)
				{
					case 0:
						locL.character = value;
						break;
					case 1:
						int.TryParse(value, out locL.lineNum);
						break;
					case 3:
						locL.lineStr = value.Replace("<br>", "\n");
						break;
					case 4:
						locL.id = value;
						break;
				}
			}

			// Rows without an id column are skipped, and a repeated id throws from Add.
			if (locL.id != null)
				output.Add(locL.id, locL);
		}

		Debug.Log("Loaded localization: " + fullpath + " with " + rows.Count + " elements to a container: " + output.ToString() + ".");
	}

	public static string ProcessInputTags(string line)
	{
		Match m = inputRegex.Match(line);
		if (m.Success)
		{
			// The lookup order is a named button object, then the special name "SpecialSkip", then
			// "Undefined". "[INPUT=Jump]" becomes the button name inside square brackets.
			CustomButton cb = InputManager.GetInstance().GetButtonObject(m.Groups[2].Value);
			string name = "Undefined";
			if (cb != null)
				name = InputManager.GetButtonNameFromObject(cb, InputManager.GetInstance().ActiveInputColumn);
			else if (m.Groups[2].Value == "SpecialSkip")
			{
				name = InputManager.GetInstance().GetSkipKeyName();
			}

			line = ProcessInputTags(m.Groups[1].Value) + "[" + name + "]" + m.Groups[3].Value;
		}

		return line;
	}

	public static int GetIndexWithKey(string key, SortedList<string, LocElement> dataCnt = null)
	{
		if(dataCnt == null)
			dataCnt = locData;

		return dataCnt.IndexOfKey(key);
	}
	public static string GetWithKey(string key, SortedList<string, LocElement> dataCnt = null)
	{
		if (dataCnt == null)
			dataCnt = locData;

		// An empty key returns empty text with no lookup and no warning.
		if(key == string.Empty)
			return string.Empty;

		LocElement el = null;
		if (!dataCnt.TryGetValue(key, out el))
		{
			// A missing key returns a visible placeholder that contains the key. The warning is
			// suppressed only for keys containing that phrase.
			if(!key.Contains("Targetable item"))
				Debug.LogWarning("No localization for: " + key);
			return "No localization for: " + key;
		}

		string res = el.lineStr;

		// Without an InputManager instance, tags are left as written.
		if(InputManager.GetInstance())
			res = ProcessInputTags(res);

		res = res.Replace("…", "...");

		return res;
	}

	public static string[] GetWithKeyArray(string[] keys, SortedList<string, LocElement> dataCnt = null)
	{
		List<string> result = new List<string>();
		for (int i = 0; i < keys.Length; i++)
		{
			// Each key is looked up on its own, and the result keeps the order of keys.
			result.Add(GetWithKey(keys[i], dataCnt));
		}
		return result.ToArray();
	}
}
