using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class SaveData_DelayedAlertState : ISerializable
{
	public bool allowMemoryErase;

	public SaveData_DelayedAlertState(SerializationInfo info, StreamingContext context)
	{
		allowMemoryErase = (bool)info.GetValue("allowMemoryErase", typeof(bool));
	}

	public SaveData_DelayedAlertState()
	{
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("allowMemoryErase", allowMemoryErase, typeof(bool));
	}
}

/// <summary>
/// Keeps whether Confu_Trg_DelayedAlert on this object lets its memory be erased. No alert carries
/// over a load: a running countdown and the memory-wiped indicator are cleared.
/// </summary>
public class SavingInstance_DelayedAlertState : SavingInstance_Base
{
	public override string Save()
	{
		SaveData_DelayedAlertState save = new SaveData_DelayedAlertState();
		save.allowMemoryErase = GetComponent<Confu_Trg_DelayedAlert>().allowMemoryErase;
		return Serialize(save);
	}

	public override void Load(string data)
	{
		SaveData_DelayedAlertState save = Deserialize<SaveData_DelayedAlertState>(data);
		Confu_Trg_DelayedAlert trg = GetComponent<Confu_Trg_DelayedAlert>();
		trg.allowMemoryErase = save.allowMemoryErase;
		trg._running = false;
		trg.IsConfused = false;
	}
}
