/*
 * Saves and restores an inspect spot's two used flags along with the description on its
 * TargetingItem. SaveData_UsedTargetState goes through the base class's text format. Save and Load
 * both need a Trigger_Inspect with a TargItem on the same object.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class SaveData_UsedTargetState : ISerializable
{
	public bool used;
	public bool itemused;
	public string targetDescription;

	public SaveData_UsedTargetState(SerializationInfo info, StreamingContext context)
	{
		used = (bool)info.GetValue("used", typeof(bool));
		itemused = (bool)info.GetValue("itemused", typeof(bool));
		// A null description comes back as an empty string, because Serialize writes null as an
		// empty value. A ';' or ':' in the text survives, since each part is escaped.
		targetDescription = (string)info.GetValue("targetDescription", typeof(string));
	}

	public SaveData_UsedTargetState()
	{
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("used", used, typeof(bool));
		info.AddValue("itemused", itemused, typeof(bool));
		info.AddValue("targetDescription", targetDescription, typeof(string));
	}
}

/// <summary>
/// Keeps Trigger_Inspect's used flags and its target's description, which using an item there
/// overwrites in place.
/// </summary>
public class SavingInstance_UsedTargetState : SavingInstance_Base
{
	public override string Save()
	{
		Trigger_Inspect trg = GetComponent<Trigger_Inspect>();
		SaveData_UsedTargetState save = new SaveData_UsedTargetState();
		save.used = trg.used;
		save.itemused = trg.itemused;
		save.targetDescription = trg.TargItem.targetDescription;
		return Serialize(save);
	}

	public override void Load(string data)
	{
		SaveData_UsedTargetState save = Deserialize<SaveData_UsedTargetState>(data);
		Trigger_Inspect trg = GetComponent<Trigger_Inspect>();
		trg.used = save.used;
		trg.itemused = save.itemused;
		// The saved text overwrites whatever description the TargetingItem holds now.
		trg.TargItem.targetDescription = save.targetDescription;
	}
}
