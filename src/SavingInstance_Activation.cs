/*
 * Saves and restores whether this GameObject is active, as a one-field ISerializable record stored
 * under the key isActivated.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class SaveData_Activation : ISerializable
{
	public bool isActivated;
	
	public SaveData_Activation(SerializationInfo info, StreamingContext context)
	{
		isActivated = (bool)info.GetValue("isActivated", typeof(bool));
	}

	
	public SaveData_Activation()
	{
	}
	
	public void GetObjectData (SerializationInfo info, StreamingContext context)
	{
		info.AddValue("isActivated", isActivated, typeof(bool));
	}
}

public class SavingInstance_Activation : SavingInstance_Base
{	
	public override string Save ()
	{
		SaveData_Activation save = new SaveData_Activation();
		// activeSelf records the object's own flag even when a parent is inactive.
		save.isActivated = gameObject.activeSelf;
		return Serialize<SaveData_Activation>(save);
	}
	
	public override void Load (string data)
	{
		SaveData_Activation save = Deserialize<SaveData_Activation>(data);
		// Loading can reactivate an object that was inactive before the load.
		gameObject.SetActive(save.isActivated);
	}
}
