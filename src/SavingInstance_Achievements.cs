/*
 * Persists achievement progress by copying each entry's progress from the AchievementsMgr on the
 * same GameObject into an int array, and back again on load. SaveData_Achievements writes the
 * array through ISerializable as a length entry plus one indexed entry per element. The base class
 * helpers turn that record into a string.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class SaveData_Achievements : ISerializable
{
	public int[] achi_prog;
	
	public SaveData_Achievements(SerializationInfo info, StreamingContext context)
	{
		// The length is read first so the array can be sized before the indexed keys are read;
		// they must match the keys written in GetObjectData.
		achi_prog = new int[(int)info.GetValue("achi_len", typeof(int))];
		for(int i=0; i<achi_prog.Length; i++)
		{
			achi_prog[i] = (int)info.GetValue("achi_prog"+i, typeof(int));
		}
	}
	
	public SaveData_Achievements()
	{
	}
	
	public void GetObjectData (SerializationInfo info, StreamingContext context)
	{
		info.AddValue("achi_len", achi_prog.Length, typeof(int));
		for(int i=0; i<achi_prog.Length; i++)
		{
			info.AddValue("achi_prog"+i, achi_prog[i], typeof(int));
		}
	}
}

public class SavingInstance_Achievements : SavingInstance_Base
{
	public override string Save()
	{
		SaveData_Achievements save = new SaveData_Achievements();
		AchievementsMgr achMgr = GetComponent<AchievementsMgr>();
		save.achi_prog = new int[achMgr.achList.Count];
		for(int i = 0; i < achMgr.achList.Count; i++)
		{
			save.achi_prog[i] = achMgr.achList[i].progress;
		}
		return Serialize<SaveData_Achievements>(save);
	}
	
	public override void Load(string data)
	{
		SaveData_Achievements save = Deserialize<SaveData_Achievements>(data);
		AchievementsMgr achMgr = GetComponent<AchievementsMgr>();
		// Progress is matched by list position, so a count mismatch only warns. With 10 saved and
		// 12 current, the loop restores the first 10 and leaves the last 2 unchanged.
		if(achMgr.achList.Count != save.achi_prog.Length)
		{
			Debug.LogWarning("Save file achievement count doesn't match the current achievement count.");
		}
		for(int i = 0; i < Mathf.Min(achMgr.achList.Count, save.achi_prog.Length); i++)
		{
			achMgr.achList[i].progress = save.achi_prog[i];
		}
	}
}
