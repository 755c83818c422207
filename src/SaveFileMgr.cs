using UnityEngine;
using System.IO;

public static class SaveFileMgr
{
	static string GetSaveFolderPath(int index)
	{
		// Each profile has its own folder, named by its index.
		return Application.persistentDataPath + "/saves/profile_"+index;
	}

	public static int GetProfileIndex()
	{
		// The profile is read from PlayerPrefs and defaults to 0.
		return PlayerPrefs.GetInt("currentProfile", 0);
	}

	/// <summary>
	/// Finds a filename for a quicksave that isn't taken yet. Not necessary to call if you're doing a normal "Save Game", as you can override a previously saved filename.
	/// </summary>
	/// <returns>The quicksave unused file name.</returns>
	public static string GetQuicksaveFilename()
	{
		int profileIndex = GetProfileIndex();
		int quicksaveIndex = 0;
		
		if(!Directory.Exists(GetSaveFolderPath(profileIndex)))
		{
			// A new folder is empty, so the first quicksave is quicksave_1.
			Directory.CreateDirectory(GetSaveFolderPath(profileIndex));
		}
		else
		{
			string[] savesList = GetSavesList(false);
			for(int i=0; i<savesList.Length; i++)
			{
				// The part after the first '_' is parsed: "quicksave_3" gives 3, while
				// "level_Forest" fails and is ignored. A numeric level name also counts.
				string[] split = Path.GetFileNameWithoutExtension(savesList[i]).Split('_');
				int parsedInt;
				if(int.TryParse(split[1], out parsedInt))
				{
					// Takes the highest number without filling gaps, so saves 1 and 3 lead to
					// quicksave_4.
					if(parsedInt > quicksaveIndex){ quicksaveIndex = parsedInt; }
				}
			}
		}

		string name = "quicksave_"+(quicksaveIndex+1);
		
		return GetSaveFolderPath(profileIndex)+"/"+name+".sav";
	}

	public static string GetAutosaveFilename(string levelName)
	{
		int profileIndex = GetProfileIndex();
		
		if(!Directory.Exists(GetSaveFolderPath(profileIndex)))
		{
			Directory.CreateDirectory(GetSaveFolderPath(profileIndex));
		}

		// One file per level, so each autosave replaces the previous one for that level.
		string name = "level_"+levelName;
		
		return GetSaveFolderPath(profileIndex)+"/"+name+".sav";
	}

	public static string GetStateSaveFilename()
	{
		// This file sits in the shared saves folder, outside every profile folder.
		return Application.persistentDataPath + "/saves/statesave.sav";
	}

	
	/// <summary>
	/// Returns all currently saved saves, sorted with newest first.
	/// </summary>
	/// <returns>The saves list.</returns>
	/// <param name="runSort">If set to <c>true</c> the array will be sorted before returning. Default is set to true.</param>
	public static string[] GetSavesList(bool runSort = true)
	{
		int profileIndex = GetProfileIndex();
		
		if(!Directory.Exists(GetSaveFolderPath(profileIndex)))
		{
			// No folder yet means no saves for this profile.
			return new string[0];
		}

		string[] files = Directory.GetFiles(GetSaveFolderPath(profileIndex));
		if(files.Length>0 && runSort) // Sorts each save file by time it was saved. Doesn't include the "statesave" file, as it isn't true save.
		{
			System.Array.Sort(files, (a,b)=>{
				// Write times are read again on every comparison.
				System.DateTime aWrite = File.GetLastWriteTime(a);
				System.DateTime bWrite = File.GetLastWriteTime(b);
				if(aWrite>bWrite){return -1;}
				if(aWrite<bWrite){return 1;}
				return 0;
			});
		}
		return files;
	}
}
