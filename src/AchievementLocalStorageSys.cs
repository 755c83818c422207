/*
 * Keeps achievement progress in one plain-text file under the persistent data path, one entry per
 * line: a bare name marks a unique item use and "name=value" holds a count. The direct calls read
 * the whole file, change the lines in memory and write it back, and most then run AutoCheckerTick.
 * The batch calls only collect entries in two in-memory collections, which FBatchSave merges into
 * the file in one write. AutoCheckerTick compares every registered requirement container against
 * the file to report each achievement's progress and completion.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class AchievementLocalStorageSys : MonoBehaviour
{
	/// <summary>
	/// Requirements for one achievement: every name in requiredItems must appear in the file as a
	/// unique use, and every key in requiredItemCounts must reach its count. AddRequiredCount
	/// throws on a repeated key, because SortedList.Add rejects duplicates.
	/// </summary>
	public class AchievementRequirementContainer
	{
		public string achievementName;
		public List<string> requiredItems = new List<string>();
		public SortedList<string, int> requiredItemCounts = new SortedList<string, int>();

		public void AddRequiredItem(string item)
		{
			requiredItems.Add(item);
		}
		public void AddRequiredCount(string item, int count)
		{
			requiredItemCounts.Add(item, count);
		}
	}

	/// <summary>
	/// Set by Awake, or found lazily by GetInstance if Awake has not run yet. OnDestroy clears it
	/// only while it still points at this component, so destroying a second component keeps the
	/// live reference.
	/// </summary>
	static AchievementLocalStorageSys instance;

	void Awake()
	{
		instance = this;
	}

	public static AchievementLocalStorageSys GetInstance()
	{
		if (!instance)
		{
			// Stays null when no such component exists in the loaded scenes, and callers then get
			// null.
			instance = FindObjectOfType<AchievementLocalStorageSys>();
		}
		return instance;
	}

	protected virtual void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	string AchievementLocalFilename
	{
		get
		{
			// Every storage method uses this one path. The first write creates the file, and
			// WipeTheFile removes it.
			return Application.persistentDataPath + "/achievements.txt";
		}
	}

	bool Exists(string filename)
	{
		bool res = false;
		if (File.Exists(filename))
			res = true;
		return res;
	}
	string[] ReadAllLines(string filename)
	{
		return File.ReadAllLines(filename);
	}
	void WriteAllLines(string filename, string[] lines)
	{
		File.WriteAllLines(filename, lines);
	}
	void WriteAllText(string filename, string text)
	{
		File.WriteAllText(filename, text);
	}
	void AppendAllText(string filename, string text)
	{
		File.AppendAllText(filename, text);
	}

	// Batch save (cached achievements)
	public void InitBatchSave()
	{
		// FBatchSave calls this after writing, so calling it by hand drops any pending batched
		// entries.
		hs_countUses.Clear();
		hs_uniqueItemUses.Clear();
	}
	public void BatchCountUse(string item, int count)
	{
		// An item batched twice keeps the last count.
		hs_countUses[item] = count;
	}
	public void BatchUniqueItemUse(string item)
	{
		// Duplicates stay in the list, but FBatchSave checks each name against the lines it has
		// already added, so each name is written once.
		hs_uniqueItemUses.Add(item);
	}
	SortedList<string, int> hs_countUses = new SortedList<string, int>();
	List<string> hs_uniqueItemUses = new List<string>();
	/// <summary>
	/// Waits a moment, then reads the file, merges both batch lists, writes once and clears the
	/// batch lists in the same frame, so no other write and no later batch falls between the read
	/// and the write. The checker runs a frame later.
	/// </summary>
	IEnumerator FBatchSave()
	{
		yield return new WaitForSeconds(0.005f);

		List<string> lines = new List<string>();
		if (Exists(AchievementLocalFilename))
		{
			lines = new List<string>(ReadAllLines(AchievementLocalFilename));
		}

		// Unique item uses
		for (int i = 0; i < hs_uniqueItemUses.Count; i++)
		{
			bool allow = true;
			for (int l = 0; l < lines.Count; l++)
			{
				// The key is the text before '=', so a unique name that matches a counted line
				// such as "x=3" counts as present and is not appended.
				string[] spl = lines[l].Trim().Split('=');
				if (spl.Length > 0 && spl[0] == hs_uniqueItemUses[i])
				{
					allow = false;
					break;
				}
			}

			if (allow)
				lines.Add(hs_uniqueItemUses[i]);
		}

		// Add counted items
		for (int i = 0; i < hs_countUses.Count; i++)
		{
			bool noNeedToAppend = false;
			for (int l = 0; l < lines.Count; l++)
			{
				string[] spl = lines[l].Trim().Split('=');
				// Only lines with a value are overwritten. A bare line "x" and a counted line
				// "x=3" can therefore coexist.
				if (spl.Length > 1 && spl[0] == hs_countUses.Keys[i])
				{
					// The batched count replaces the stored one rather than adding to it: batching
					// x as 3 over "x=7" leaves "x=3".
					lines[l] = hs_countUses.Keys[i] + "=" + hs_countUses.Values[i];
					noNeedToAppend = true;
					break;
				}
			}

			if (!noNeedToAppend)
				lines.Add(hs_countUses.Keys[i] + "=" + hs_countUses.Values[i]);
		}

		// Batch calls made during the wait above are written by this run too, because the lists
		// are read only after it.
		WriteAllLines(AchievementLocalFilename, lines.ToArray());

		InitBatchSave();

		yield return new WaitForSeconds(0.001f);

		// The checker reads the file again, so it sees the entries that were just written.
		AutoCheckerTick();
	}
	/// <summary>
	/// The coroutine runs on this component, so it stops if the component's GameObject is
	/// deactivated or destroyed before it ends.
	/// </summary>
	public void FinalizeBatchSave()
	{
		StartCoroutine(FBatchSave());
	}


	// Unique items
	public void AddUniqueItemUse(string item)
	{
		if (!CheckUniqueItemUse(item))
		{
			// AppendAllText creates the file if it is missing.
			AppendAllText(AchievementLocalFilename, item + System.Environment.NewLine);
		}

		AutoCheckerTick();
	}

	/// <summary>
	/// Only the text before '=' is compared, so any line with that name, bare or counted, returns
	/// true.
	/// </summary>
	public bool CheckUniqueItemUse(string item)
	{
		if (!Exists(AchievementLocalFilename))
			return false;

		string[] lines = ReadAllLines(AchievementLocalFilename);
		for (int l = 0; l < lines.Length; l++)
		{
			string[] spl = lines[l].Trim().Split('=');
			if (spl.Length > 0 && spl[0] == item)
			{
				return true;
			}
		}

		return false;
	}

	public string[] GetUniquesArrayWithSearch(string search)
	{
		if (!Exists(AchievementLocalFilename))
			return new string[0];
		
		string[] lines = ReadAllLines(AchievementLocalFilename);
		List<string> obtainedItems = new List<string>();

		for (int l = 0; l < lines.Length; l++)
		{
			string[] spl = lines[l].Trim().Split('=');
			if (spl.Length > 0)
			{
				// Counted lines match too. Searching "coin" over "coin_a" and "gold_coin=2"
				// returns both names, and an empty search returns every key.
				if(spl[0].IndexOf(search) >= 0)
					obtainedItems.Add(spl[0]);
			}
		}

		return obtainedItems.ToArray();
	}

	// Count items
	public void SetCountUse(string item, float val)
	{
		// The cast truncates toward zero: 2.9 becomes 2 and -1.5 becomes -1.
		SetCountUse(item, (int)val);
	}
	public void SetCountUse(string item, bool val)
	{
		SetCountUse(item, val ? 1 : 0);
	}
	public void SetCountUse(string item, int val)
	{
		if (!Exists(AchievementLocalFilename))
		{
			WriteAllText(AchievementLocalFilename, item + "=" + val + System.Environment.NewLine);
			return;
		}

		bool added = false;
		string[] lines = ReadAllLines(AchievementLocalFilename);
		for (int l = 0; l < lines.Length; l++)
		{
			string[] spl = lines[l].Trim().Split('=');
			// The loop does not break, so every line with this name gets the new value.
			if (spl.Length > 1 && spl[0] == item)
			{
				lines[l] = item + "=" + val;
				added = true;
			}
		}

		if (!added)
		{
			// An unknown name is appended as a new last line.
			System.Array.Resize(ref lines, lines.Length + 1);
			lines[lines.Length - 1] = item + "=" + val;
		}

		WriteAllLines(AchievementLocalFilename, lines);

		AutoCheckerTick();
	}
	public void AddCountUse(string item)
	{
		if (!Exists(AchievementLocalFilename))
		{
			WriteAllText(AchievementLocalFilename, item + "=1" + System.Environment.NewLine);
			return;
		}

		bool added = false;
		string[] lines = ReadAllLines(AchievementLocalFilename);
		for (int l = 0; l < lines.Length; l++)
		{
			string[] spl = lines[l].Trim().Split('=');
			if (spl.Length > 1 && spl[0] == item)
			{
				int count = 0;
				// If the stored value does not parse, count stays 0, so "x=abc" becomes "x=1".
				int.TryParse(spl[1], out count);
				lines[l] = item + "=" + (count + 1);
				added = true;
			}
		}

		if (!added)
		{
			System.Array.Resize(ref lines, lines.Length + 1);
			lines[lines.Length - 1] = item + "=1";
		}

		WriteAllLines(AchievementLocalFilename, lines);

		AutoCheckerTick();
	}
	public int GetCountUses(string item)
	{
		if (!Exists(AchievementLocalFilename))
			return 0;

		string[] lines = ReadAllLines(AchievementLocalFilename);
		for (int l = 0; l < lines.Length; l++)
		{
			string[] spl = lines[l].Trim().Split('=');
			if (spl.Length > 1 && spl[0] == item)
			{
				int count = 0;
				// The first matching line wins, and an unparsable value reads as 0.
				int.TryParse(spl[1], out count);
				return count;
			}
		}

		return 0;
	}

	public void WipeTheFile()
	{
		File.Delete(AchievementLocalFilename);
	}

	public bool GetIsAchievementDone(string achievement)
	{
		Debug.LogWarning("unimplemented: GetIsAchievementDone");
		return false;
	}

	public void SetAchievementDone(string achievement)
	{
		Debug.LogWarning("unimplemented: SetAchievementDone");
	}
	public void SetAchievementProgress(string achievement, float prog)
	{
		Debug.LogWarning("unimplemented: SetAchievementProgress");
	}

	// auto achievements
	List<AchievementRequirementContainer> autoChecker = new List<AchievementRequirementContainer>();

	public AchievementRequirementContainer AddAutoChecker(string achievement)
	{
		AchievementRequirementContainer cont = new AchievementRequirementContainer();
		cont.achievementName = achievement;
		autoChecker.Add(cont);

		return cont;
	}

	public void ClearAutoCheckers()
	{
		autoChecker.Clear();
	}

	/// <summary>
	/// Progress is claimed over total. Each unique item adds 1 to the total and 1 to claimed when
	/// used, and each count adds its current value against its requirement. With items a and b,
	/// only a used, and k required 5 at 3, the result is (1+3)/(2+5) = 4/7.
	/// </summary>
	public void AutoCheckerTick()
	{
		for (int i = 0; i < autoChecker.Count; i++)
		{
			if (GetIsAchievementDone(autoChecker[i].achievementName))
				continue;

			// Set to true once any requirement is unmet, which skips completion after the progress
			// is reported.
			bool allow = false;
			int numClaimedItems = 0;
			int numTotalItems = 0;

			for (int u = 0; u < autoChecker[i].requiredItems.Count; u++)
			{
				if (!CheckUniqueItemUse(autoChecker[i].requiredItems[u]))
				{
					allow = true;
				}
				else
				{
					numClaimedItems++;
				}

				numTotalItems++;
			}
			for (int u = 0; u < autoChecker[i].requiredItemCounts.Count; u++)
			{
				string key = autoChecker[i].requiredItemCounts.Keys[u];
				int requiredItemCount = autoChecker[i].requiredItemCounts.Values[u];
				int itemCount = GetCountUses(key);
				if (itemCount < requiredItemCount)
				{
					allow = true;
				}
				numClaimedItems += itemCount;
				numTotalItems += requiredItemCount;
			}

			SetAchievementProgress(autoChecker[i].achievementName, ((float)numClaimedItems) / numTotalItems);

			if (allow)
				continue;

			SetAchievementDone(autoChecker[i].achievementName);
		}
	}
}
